/*
 * Provides a shared base for the app's activities that sets up fonts, language, the toolbar, a
 * right-side navigation drawer and the lifecycle of two broadcast receivers. A subclass normally
 * sets its layout and then calls ShowToolbar, which runs SetUpToolbar and, for drawer modes,
 * SetupNavigationDrawer; the Home and toggle menu actions then open, close or leave through those
 * drawer fields. OnResume records the activity as current on the application controller and
 * registers the network and notification receivers, and OnPause unregisters them. The nested
 * receiver reads that current activity to show an in-app banner for a pushed notification and to
 * refresh the notification list when it is on screen.
 */
using System;
using System.ComponentModel;
using Xamarin.Facebook.AppEvents;
using IxmeTor.Core;
using Calligraphy;
using Android.Runtime;
using Android.OS;
using Android.Views;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Net;
using Android.Util;
using Android.Content;
using Android.Gms.Common;
using IxmeTor.Localization;
using System.Globalization;
using System.Threading;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;


namespace IxmeTor.Android
{
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BaseActivity : AppCompatActivity, AdapterView.IOnItemClickListener
	{

        /// <summary>
        /// Log tag for this class.
        /// </summary>
        private const string TAG = "BaseActivity";

        /// <summary>
        /// Holds the application context, taken in OnCreate, so toasts and resource lookups are not
        /// tied to this activity.
        /// </summary>
        protected Context context;

        protected TextView ToolbarTitle;

        protected Typeface fontAwesomeTypeface;

        CustomActionBarDrawerToggle mDrawerToggle;

		DrawerLayout mDrawerLayout;

		ListView mRightSideMenuDrawer;

        /// <summary>
        /// Time in milliseconds of the last back press that showed the exit toast; it starts at 0,
        /// so the first press always shows the toast.
        /// </summary>
        long lastBackPressTime;

        /// <summary>
        /// Kept so the second back press can cancel the exit toast before moving the task to the
        /// back.
        /// </summary>
        Toast toast;

        /// <summary>
        /// Null until SetupNavigationDrawer runs, which is why badge updates check it first.
        /// </summary>
        NavigationDrawerAdapter navigationDrawerAdapter;

        global::Android.Support.V7.Widget.Toolbar mToolbar;

        SideMenuViewModel mSideMenuViewModel;

        protected ApplicationController mApplicationController;

		private NotificatoinAlertMessageReceiver mNotificatoinAlertMessageReceiver;

		/// <summary>
		/// Used both as the IntentFilter action in OnResume and as the check in the receiver's
		/// OnReceive, so the two must stay the same string.
		/// </summary>
		public static string BroadcastAction = "com.caldevik.villageap.Action.AlertNotificatonMessage";

        /// <summary>
        /// Created once and reused, so OnPause unregisters the same instance that OnResume
        /// registered.
        /// </summary>
        private NetworkReceiver mNetworkReceiver;

        private ISettingService settingService;

        public BaseActivity ()
        {
            // Created through the IoC container in the constructor, before OnCreate, so the badge
            // subscription exists for the whole life of the activity.
            mSideMenuViewModel = Cirrious.CrossCore.Mvx.IocConstruct<SideMenuViewModel>();
            mSideMenuViewModel.PropertyChanged += HandleSideMemuPropertyChanged;
            settingService = Cirrious.CrossCore.Mvx.GetSingleton<ISettingService>();
        }

		protected override void OnCreate (Bundle savedInstanceState)
		{
            base.OnCreate (savedInstanceState);

            // Later code casts this context to ApplicationController, so the receiver built below
            // depends on it being the application object.
            context = Application.ApplicationContext;

            // Enable Crashes
            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            // Init static application controller (parent class of all Android applications)
            mApplicationController = (ApplicationController)ApplicationContext;
           
            // Loadfonts to use for the action bar
            fontAwesomeTypeface = Typeface.CreateFromAsset(context.Assets, "fonts/FontAwesome.ttf");

            // Created once per activity and then registered and unregistered on every resume and
            // pause.
            mNotificatoinAlertMessageReceiver = new NotificatoinAlertMessageReceiver(context);
		}

        /// <summary>
        /// Reacts only to BadgeNumber changes, and only once the drawer adapter exists; the update
        /// runs through RunOnUiThread so the adapter is touched on the UI thread, whichever thread
        /// raised the change.
        /// </summary>
        private void HandleSideMemuPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BadgeNumber" && navigationDrawerAdapter != null){
                RunOnUiThread(() =>
                {
                    navigationDrawerAdapter.SetBadgeNumber(mSideMenuViewModel.BadgeNumber);
                });

            }
        }

        /// <summary>
        /// Wraps the base context with Calligraphy's wrapper so views inflated by this activity get
        /// the library's font handling.
        /// </summary>
        protected override void AttachBaseContext(Context @base)
        {
            base.AttachBaseContext(new CalligraphyContextWrapper(@base));
        }

        /// <summary>
        /// Returns false when there is no active network (ActiveNetworkInfo is null) or when it
        /// exists but is not connected.
        /// </summary>
        protected bool IsNetworkConnected()
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService("connectivity");

            NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            if (activeNetworkInfo != null && activeNetworkInfo.IsConnected)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Needs a layout that contains the toolbar and toolbarTitle ids, so it must run after
        /// SetContentView. The built-in title is blanked so that only the separate title TextView
        /// shows text, and that text is overwritten later by callers such as HandleEmptyData.
        /// </summary>
        protected void SetUpToolbar()
        {
            // Runs first so the thread culture is set before anything is shown.
            SetLanguage();

            mToolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            mToolbar.Title = "";

            this.ToolbarTitle = FindViewById<TextView>(Resource.Id.toolbarTitle);
            this.ToolbarTitle.Text = "WELCOME";

            SetSupportActionBar(mToolbar);
        }

        /// <summary>
        /// Chooses a culture from the stored language code: "de" and "da" map to themselves, and a
        /// null, "en" or any other code falls back to en-GB. Both the formatting culture and the UI
        /// culture of the current thread are set, so culture-dependent lookups on that thread
        /// follow the choice.
        /// </summary>
        protected void SetLanguage()
        {
            string languageCode = settingService.GetCurrentLanguageCodeString();
            var culture = new CultureInfo("en-GB");

            if (languageCode != null){
                switch (languageCode)
                {
                    case "de":
                        culture = new CultureInfo("de");
                        break;

                    case "da":
                        culture = new CultureInfo("da");
                        break;

                    case "en":
                    default:
                        culture = new CultureInfo("en-GB");
                        break;
                }
            }
         
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }


        /// <summary>
        /// Requires the layout to contain DrawerLayout and RightSideMenuDrawer. After it runs,
        /// OnOptionsItemSelected and OnBackPressed treat the activity as having a drawer.
        /// </summary>
        protected void SetupNavigationDrawer() {

            mDrawerLayout = FindViewById<global::Android.Support.V4.Widget.DrawerLayout>(Resource.Id.DrawerLayout);
            mRightSideMenuDrawer = FindViewById<ListView>(Resource.Id.RightSideMenuDrawer);
            mRightSideMenuDrawer.Tag = 0; // CustomActionBarDrawerToggle reacts to drawers tagged 0

            // Routes row taps to OnItemClick on this activity.
            mRightSideMenuDrawer.OnItemClickListener = this;
            
            LayoutInflater inflter = LayoutInflater;

            var header = (ViewGroup)inflter.Inflate(Resource.Layout.navigation_drawer_header, mRightSideMenuDrawer,
                false);

            var footer = (ViewGroup)inflter.Inflate(Resource.Layout.navigation_drawer_footer, mRightSideMenuDrawer,
                false);

            // The header is added before the adapter is set, which older Android versions require.
            // It is not selectable and takes list position 0, so the positions passed to
            // OnItemClick count it.
            mRightSideMenuDrawer.AddHeaderView(header,null,false);

            var village_name_textview = header.FindViewById<TextView>(Resource.Id.village_name_textview);
            village_name_textview.Text = Strings.SideMenu_Title;

            mDrawerToggle = new CustomActionBarDrawerToggle(
                this,
                mDrawerLayout,
                Resource.String.drawer_open,
                Resource.String.drawer_close
            );

            // SyncState aligns the toggle's indicator with whether the drawer is currently open or
            // closed.
            mDrawerLayout.SetDrawerListener(mDrawerToggle);
            mDrawerToggle.SyncState();

            // Menu items come from SideMenuBuilder using the shared view model, so the adapter can
            // later show its badge number.
            navigationDrawerAdapter = new NavigationDrawerAdapter(this, SideMenuBuilder.Instance.GenerateMenuItems(mSideMenuViewModel));
            mRightSideMenuDrawer.Adapter = navigationDrawerAdapter;
        }

        /// <summary>
        /// Passes the raw list position, header row included, on to SelectedMenuItem.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            SelectedMenuItem(position);
        }


		public override bool OnOptionsItemSelected(IMenuItem item)
		{
            switch (item.ItemId)
            {
                // The home button closes the drawer rather than navigating up; a screen without
                // a drawer (the back-button toolbar) goes back.
                case global::Android.Resource.Id.Home:
                    if (mDrawerLayout == null)
                    {
                        OnBackPressed();
                        return true;
                    }
                    mDrawerLayout.CloseDrawer(mRightSideMenuDrawer);
                    mDrawerToggle.OnOptionsItemSelected(item);
                    return true;
                // Refreshes the badge count just before the drawer opens, so the menu shows a
                // current number; a second tap closes the drawer instead.
                case Resource.Id.toggle_notification:
                    if (mDrawerLayout.IsDrawerOpen(mRightSideMenuDrawer))
                    {
                        mDrawerLayout.CloseDrawer(mRightSideMenuDrawer);
                    }
                    else
                    {
                        UpdateBadgeNumber();
                        mDrawerLayout.OpenDrawer(mRightSideMenuDrawer);
                    }
                    
                    return true;
            }

			return base.OnOptionsItemSelected (item);
		}

        public override bool OnCreateOptionsMenu(IMenu menu)
		{
			this.MenuInflater.Inflate (Resource.Menu.main, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		/// <summary>
		/// When the drawer is open, back only closes it; in every other case, with or without a
		/// drawer, back goes through the two-press exit in MoveToBackground.
		/// </summary>
		public override void OnBackPressed()
		{
            if (mDrawerLayout != null && mRightSideMenuDrawer != null)
            {
                if (mDrawerLayout.IsDrawerOpen(mRightSideMenuDrawer))
                {
                    mDrawerLayout.CloseDrawer(mRightSideMenuDrawer);
                }
                else
                {
                    this.MoveToBackground();
                }
            }
            else
            {
                this.MoveToBackground();
            }
		}

        /// <summary>
        /// Registering as the current activity here lets the notification receiver and
        /// ClearReferences know which screen is in front.
        /// </summary>
        protected override void OnResume ()
		{
            base.OnResume ();

            mApplicationController.SetCurrentActivity(this);
            //Register the receiver
            registerNetworkReceiverService(this);

            //Start listening for notification by registering Reciever
            RegisterReceiver(mNotificatoinAlertMessageReceiver, new IntentFilter(BroadcastAction));
        }

		/// <summary>
		/// Undoes the two registrations from OnResume. Any exception thrown while unregistering is
		/// reported rather than allowed to crash the pause.
		/// </summary>
		protected override void OnPause ()
		{
            base.OnPause ();

            try
            {
                // Unregister the network receiver
                unregisterNetworkReceiverService(this);
                if (mNotificatoinAlertMessageReceiver != null)
                {
                    UnregisterReceiver(mNotificatoinAlertMessageReceiver);
                }
            }
            catch (System.Exception ex){
				// This happens if the receiver is already unregistered.
                Xamarin.Insights.Report(ex);
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            // if navigation drawer is open, then it should be closed after the app has gone into background. 
            if (mDrawerLayout != null && mRightSideMenuDrawer != null)
            {
                this.mDrawerLayout.CloseDrawer(this.mRightSideMenuDrawer);
            }
        }

        protected override void OnDestroy ()
		{
			base.OnDestroy();

            // Clear any references to the App (indicate application was destroyed properly)
            ClearReferences();
        }

        /// <summary>
        /// Shows the toggle_notification item and, when its action view is exactly a TextView
        /// (subclasses do not match), styles it as a font icon. The font-size integer is used in dp
        /// for the text and, converted to pixels, as right padding; for example, a value of 20 on a
        /// screen with density 2 gives 40 px.
        /// </summary>
        protected void EnableToggleMenu(IMenu menu) { 
            var icon_scale = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, context.Resources.GetInteger(Resource.Integer.toggle_menu_font_size), context.Resources.DisplayMetrics);
			IMenuItem menuItem = menu.FindItem(Resource.Id.toggle_notification).SetVisible(true);

            View actionView = menuItem.ActionView;
            if (actionView != null && actionView.GetType() == typeof(TextView))
            {
                TextView actionViewText = (TextView)actionView;
                actionViewText.Typeface = fontAwesomeTypeface;
                actionViewText.SetTextSize(ComplexUnitType.Dip, context.Resources.GetInteger(Resource.Integer.toggle_menu_font_size));
                actionViewText.SetPadding(0, 0, icon_scale, 0);
                actionViewText.SetTextColor(Color.ParseColor(context.GetString(Resource.Color.caretBlue)));
                actionViewText.Text = context.GetString(Resource.String.hamburger);
                // A custom action view does not select its menu item on its own, so taps are
                // forwarded through PerformIdentifierAction, which reaches the toggle_notification
                // branch of OnOptionsItemSelected.
                actionViewText.Click += (object sender, EventArgs e) => { menu.PerformIdentifierAction(menuItem.ItemId, 0); };
            }
        }

        protected void CloseActivity() 
        {
            this.Finish();
        }
        
        /// <summary>
        /// Always sets up the toolbar. All and SIDEMENU also build the drawer, while BACKBUTTON
        /// does not, so mDrawerLayout stays null and Home then acts as back in
        /// OnOptionsItemSelected. NONE adds nothing beyond the bare toolbar.
        /// </summary>
        protected void ShowToolbar(Constants.SHOW_TOOLBAR_ITEM showToolbarItem)
		{
			SetUpToolbar();

            switch (showToolbarItem)
            {
                case Constants.SHOW_TOOLBAR_ITEM.All:
                    SetupNavigationDrawer();
                    SupportActionBar.SetHomeButtonEnabled(true);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetDisplayShowHomeEnabled(true);
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back);
                    break;

                case Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON:
                    SupportActionBar.SetHomeButtonEnabled(true);
                    SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                    SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back);
                    break;

                case Constants.SHOW_TOOLBAR_ITEM.SIDEMENU:
                    SetupNavigationDrawer();
                    break;

                case Constants.SHOW_TOOLBAR_ITEM.NONE:
                    break;

            }
        }


        /// <summary>
        /// Any result code other than Success, such as missing, disabled or outdated Play services,
        /// gives false.
        /// </summary>
        protected bool IsPlayServicesAvailable()
        {
            bool isPlayServicesAvailable = false;
            // Check if the device has the google play service.
            GoogleApiAvailability googleAPI = GoogleApiAvailability.Instance;
            int resultCode = googleAPI.IsGooglePlayServicesAvailable(this);
            if (resultCode == ConnectionResult.Success)
            {
                isPlayServicesAvailable = true;
            }
            return isPlayServicesAvailable;
        }

        void UpdateBadgeNumber()
        { 
            mSideMenuViewModel.UpdateBadgeNumberAsync();
        }

        /// <summary>
        /// Two-press exit with a 4000 ms window. For example, a first press at t=10000 finds 0 &lt;
        /// 6000, shows the toast and stores 10000. A press at t=12000 finds 10000 &lt; 8000 false,
        /// cancels the toast and sends the task to the back, while a press at t=15000 finds 10000
        /// &lt; 11000 and shows the toast again.
        /// </summary>
        void MoveToBackground()
        {
            if (lastBackPressTime < DateTimeUtil.CurrentTimeMillis() - 4000)
            {
                toast = Toast.MakeText(context, Strings.AlertMessage_Waning_CloseTheApp_Text, ToastLength.Long);
                toast.Show();
                lastBackPressTime = DateTimeUtil.CurrentTimeMillis();
            }
            else
            {
                if (toast != null)
                {
                    toast.Cancel();
                    MoveTaskToBack(true);
                }
            }
        }


        /// <summary>
        /// Does nothing when called before OnCreate has set the context.
        /// </summary>
        public void ShowMessage(string message)
        {
            if (context != null) {
                Toast.MakeText(context, message, ToastLength.Short).Show();
            }
           
        }

        /// <summary>
        /// Maps a clicked list position to a screen by comparing it with SideMenuBuilder's id
        /// constants; positions that match no case, such as the header row at 0, are ignored.
        /// </summary>
        void SelectedMenuItem(int position)
        {
            switch (position)
            {
                case SideMenuBuilder.HomeId:
					ActivityController.OpenMainScreen(this);
                    break;

                case SideMenuBuilder.NotificationId:
                    ActivityController.OpenNotificationListScreen(this);
                    break;

                case SideMenuBuilder.VillageSelectionId:
                    ActivityController.OpenVillageSelectionScreen(this, true);
                    break;

                case SideMenuBuilder.LanguageId:
                    ActivityController.OpenLanguageSettingScreen(this);
                    break;

                case SideMenuBuilder.NearbyVillagesId:
                    ActivityController.OpenClusterSettingScreen(this);
                    break;

            }
        }


        /// <summary>
        /// Clears the controller's current activity only if it is still this one. When a newer
        /// activity has already resumed and registered itself before this one is destroyed, that
        /// newer registration is left in place.
        /// </summary>
        void ClearReferences()
        {
            // Clear reference to current activity
            Activity currentActivity = mApplicationController.GetCurrentActivity();
            if (currentActivity != null && currentActivity.Equals(this))
            {
                mApplicationController.SetCurrentActivity(null);
            }
        }

        /// <summary>
        /// Order matters here: the empty layout must be set before ShowToolbar can find its toolbar
        /// views, and the title is set afterwards because SetUpToolbar overwrites it with
        /// "WELCOME".
        /// </summary>
        protected void HandleEmptyData(string toolbarTitle)
        {
            SetContentView(Resource.Layout.empty_layout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.All);
            this.ToolbarTitle.Text = toolbarTitle;
            FindViewById<TextView>(Resource.Id.NoData).Text = Strings.Global_Data_Missing_Text;
        }

        //Network Manager
        private void registerNetworkReceiverService(Activity activity){
            if(mNetworkReceiver == null){
                mNetworkReceiver = new NetworkReceiver();
            }

            var filter = new IntentFilter(ConnectivityManager.ConnectivityAction);
            activity.RegisterReceiver(mNetworkReceiver, filter);
        }

        public void unregisterNetworkReceiverService(Activity activity){
            if(mNetworkReceiver != null){
                activity.UnregisterReceiver(mNetworkReceiver);
            }
        }

        /// <summary>
        /// Dismisses the shared progress HUD only when a dialog exists and is currently showing.
        /// </summary>
        protected void DissmissAlertDialog(){
            if (AndroidHUD.AndHUD.Shared != null && AndroidHUD.AndHUD.Shared.CurrentDialog != null && AndroidHUD.AndHUD.Shared.CurrentDialog.IsShowing)
            {
                AndroidHUD.AndHUD.Shared.Dismiss(this);
            }
        }

		[BroadcastReceiver]
		public class NotificatoinAlertMessageReceiver : BroadcastReceiver
		{
            Context mContext;

            /// <summary>
            /// Parameterless constructor for Android's own instantiation of receiver types; it
            /// leaves mContext unset, while OnCreate uses the other constructor.
            /// </summary>
            public NotificatoinAlertMessageReceiver(){ }

			public NotificatoinAlertMessageReceiver(Context context)
			{
				mContext = context;
			}


			/// <summary>
			/// Skips every broadcast while the village selection screen is in front. Otherwise it
			/// splits the alert into a title and detail and posts a banner that closes after three
			/// seconds (TimeSpan of 0 days, 0 h, 0 min, 3 s, 0 ms). Tapping the banner copies the
			/// ids into the current activity's intent before opening the detail screen, so that
			/// screen can read them from there.
			/// </summary>
			public override void OnReceive(Context context, Intent intent)
			{
				global::Android.App.Activity currentActivity = ((ApplicationController)mContext).GetCurrentActivity();

                if (intent.Action == BroadcastAction && !(currentActivity is VillageSelectionActivity))
				{
					string notificationId = intent.GetStringExtra("notificationId");
					string notificationHistoryId = intent.GetStringExtra("notificationHistoryId");
					string newsId = intent.GetStringExtra("newsId");
					string alertMessage = intent.GetStringExtra("alert");


					string title = null;
					string detail = null;
					PushNotificationViewModel.GetTitleAndDetailFromAlertMessage(alertMessage, out title, out detail);
                    Xamarin.Controls.AlertCenter.Default.TimeToClose = new TimeSpan(0, 0, 0, 3, 0);
                    Xamarin.Controls.AlertCenter.Default.BackgroundColor = Color.ParseColor(context.GetString(Resource.Color.loginBackground));
                    
					Xamarin.Controls.AlertCenter.Default.PostMessage(title, detail, Resource.Drawable.icon_notification_message, () =>
					{
						currentActivity.Intent.PutExtra("newsId", newsId);
						currentActivity.Intent.PutExtra("notificationId", notificationId);
						currentActivity.Intent.PutExtra("notificationHistoryId", notificationHistoryId);
                        ActivityController.GotoNotificationMessageDetailScreenFromNotificationCenter(currentActivity);
					});
					// Runs right after posting the banner, without waiting for a tap, so an open
					// notification list is refreshed at once.
					RefreshNotificationListView(currentActivity);
				}
			}

            /// <summary>
            /// Only a NotificationListActivity in front is refreshed; a null or any other activity
            /// is ignored.
            /// </summary>
            private void RefreshNotificationListView(global::Android.App.Activity currentActivity)
			{
                if (currentActivity != null && currentActivity is NotificationListActivity) {
                    ((NotificationListActivity)currentActivity).RefreshNotificationList();
				}
			}
		}
	}

    public class Constants
	{
		// If this is true, then it allows the logging
        public static Boolean ALLOW_TO_LOG = false;
        public static string PROPERTY_APP_VERSION = "App-Version";

        // Google's sender ID for Android GCM
        public static string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";
        public static string DEVICE_OS = "Android";

        /// <summary>
        /// Same id that OnOptionsItemSelected handles as the Home button.
        /// </summary>
        public const int MENU_HOME_ID = global::Android.Resource.Id.Home;

		public const string Notification_Badge_key = "badge";
		public const string IsOpenFromNotification_Key = "isOpenFromNotification";
		/// <summary>
		/// The interval is in milliseconds: 60 × 60 × 1000 = 3600000.
		/// </summary>
		public const int REQUST_TIME_FOR_WEATHER_API = 3600000; //Request weather api every hour
        public static string XAMARIN_ISIGHTS_KEY = "YOUR_INSIGHTS_API_KEY";

		public const string EVENT_ID_KEY = "event_id";
		public const string NEWS_ID = "news_id";
		public const string LANGUAGE = "language";

        /// <summary>
        /// Selects what ShowToolbar sets up: All gives the drawer plus the back icon, BACKBUTTON
        /// gives only the back icon, SIDEMENU gives only the drawer, and NONE gives the bare
        /// toolbar.
        /// </summary>
        public enum SHOW_TOOLBAR_ITEM{
            All,
            BACKBUTTON,
            SIDEMENU,
            NONE
        }
    }
}

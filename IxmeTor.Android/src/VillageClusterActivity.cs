/*
 * Screen for choosing which nearby villages' content is shown. Each village is a switch row, and a
 * select-all switch sits in the list header. It logs in first if the auth cookie is invalid, then
 * builds the views and loads the settings into the view model. The adapter shows that view model's
 * list. PropertyChanged from the view model redraws the rows and the select-all switch, and
 * selectAllFromEventHandler keeps those model-driven changes from being written back. OK saves and
 * refreshes the screen named in the launching intent; Cancel and Back close without saving.
 */
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Cirrious.CrossCore;
using IxmeTor.Core;
using System;
using IxmeTor.Android.Events;
using System.ComponentModel;
using Microsoft.AppCenter.Analytics;

namespace IxmeTor.Android
{
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VillageClusterActivity : BaseActivity, AdapterView.IOnItemClickListener, View.IOnClickListener
    {
        private ListView mListViewVillageCluster;
        private VillageClusterAdapter mVillageClusterAdapter;
        private NearbyVillageFilterSettingViewModel nearbyVillageFilterSettingViewModel;
        private IVillageService villageService;

        private Button mButtonOk;
        private Button mButtonCanCel;
        private SwitchCompat mSwitchSellectAll;
        /// <summary>
        /// True only while the switch is being set from a SelectAll change in the view model. The
        /// CheckedChange handler then skips writing the value back, and SetUpSwitchSelectAll clears
        /// the flag.
        /// </summary>
        private bool selectAllFromEventHandler = false;
        private TextView mTextViewClusterSubTitle;

        private readonly MyVillageViewModel mMyVillageViewModel;
        private readonly IUserService userService;
        private ISettingService settingService;
        public VillageClusterActivity()
        {
            nearbyVillageFilterSettingViewModel = Mvx.IocConstruct<NearbyVillageFilterSettingViewModel>();
            villageService = Mvx.GetSingleton<IVillageService>();
            // This event can fire before the views exist. The list branch waits for
            // mVillageClusterAdapter, which stays null until LoadVillageData finishes.
            nearbyVillageFilterSettingViewModel.PropertyChanged += HandleVillageClusterFilterSettingPropertyChanged;
            mMyVillageViewModel = Mvx.IocConstruct<MyVillageViewModel>();
            userService = Mvx.GetSingleton<IUserService>();
            settingService = Mvx.GetSingleton<ISettingService>();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.VillageClusterLayout);

            SetUpToolbar();
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back);

            ToolbarTitle.Text = Localization.Strings.VillagesSelection_Title;

            SetLanguage();

            // Without a valid cookie, a login is run first, off the UI thread; if it fails the
            // list is never built and the screen stays empty.
            if (!mMyVillageViewModel.CheckCookieAuthen())
            {
                var registrationId = userService.GetCurrentUser().DeviceToken;
                userService.LoginAsync(registrationId).ContinueWith(task => RunOnUiThread(() =>
                {
                    if (!task.IsFaulted && task.Result)
                    {
                        ViewDidLoad();
                    }
                }));
            }
            else
            {
                ViewDidLoad();
            }
        }

        /// <summary>
        /// Binds the views, adds the select-all header and starts the load.
        /// </summary>
        private void ViewDidLoad()
        {
            mListViewVillageCluster = FindViewById<ListView>(Resource.Id.mListViewVillageCluster);
            mListViewVillageCluster.OnItemClickListener = this;
            mListViewVillageCluster.ChoiceMode = ChoiceMode.Single;

            mTextViewClusterSubTitle = FindViewById<TextView>(Resource.Id.mTextViewClusterSubTitle);
            mTextViewClusterSubTitle.Text = Localization.Strings.ClusterVillage_Show_Content_From_Text;

            mButtonOk = FindViewById<Button>(Resource.Id.mButtonOk);
            mButtonOk.Text = Localization.Strings.Button_Ok;
            mButtonOk.SetOnClickListener(this);

            mButtonCanCel = FindViewById<Button>(Resource.Id.mButtonCanCel);
            mButtonCanCel.Text = Localization.Strings.Button_Cancel;
            mButtonCanCel.SetOnClickListener(this);

            View headerView = LayoutInflater.Inflate(Resource.Layout.VillageClusterSellectAllLayout, null, false);
            mSwitchSellectAll = headerView.FindViewById<SwitchCompat>(Resource.Id.switchvillageclustersellectall);
            mSwitchSellectAll.Text = Localization.Strings.POIFilterSetting_SelectAll;
            mSwitchSellectAll.SetTextColor(Color.Black);
            // A user toggle writes SelectAll to the view model. A toggle made while the flag is
            // set only restyles the switch, so the value does not loop back.
            mSwitchSellectAll.CheckedChange += (sender, e) =>
            {
                if (!selectAllFromEventHandler)
                {
                    nearbyVillageFilterSettingViewModel.SelectAll = mSwitchSellectAll.Checked;
                }

                SetUpSwitchSelectAll(mSwitchSellectAll.Checked);
            };

            // As a header the switch takes list position 0, so list positions run one ahead of
            // adapter positions.
            mListViewVillageCluster.AddHeaderView(headerView);

            LoadVillageData();
            // The switch starts off until a SelectAll change from the view model sets it.
            SetUpSwitchSelectAll(false);
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == global::Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        void HandleVillageClusterFilterSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so renaming a view model property
            // silently stops these updates.
            if (e.PropertyName == "NearbyVillagesSetting")
            {
                RunOnUiThread(() =>
                {
                    if (mVillageClusterAdapter != null && nearbyVillageFilterSettingViewModel.NearbyVillagesSetting != null)
                    {
                        mVillageClusterAdapter.SetVillages(nearbyVillageFilterSettingViewModel.NearbyVillagesSetting);
                        mVillageClusterAdapter.NotifyDataSetChanged();
                        mListViewVillageCluster.InvalidateViews();
                        mListViewVillageCluster.RequestLayout();
                    }
                });
            }

            if (e.PropertyName == "SelectAll")
            {
                // The flag is set and cleared (in SetUpSwitchSelectAll) on the UI thread, so it
                // spans just the switch change that the update causes.
                RunOnUiThread(() =>
                {
                    selectAllFromEventHandler = true;
                    UpdateViewSelectAll();
                });
            }
        }

        void UpdateViewSelectAll()
        {
            SetUpSwitchSelectAll(Convert.ToBoolean(nearbyVillageFilterSettingViewModel.SelectAll));
        }

        /// <summary>
        /// Sets the state and colours: a green track when on, the disable colour when off, and a
        /// white thumb either way. Assigning Checked raises CheckedChange synchronously, and only
        /// if the state changes. From the handler the value matches, so nothing more fires. From
        /// UpdateViewSelectAll a change re-enters once, with the flag still set.
        /// </summary>
        void SetUpSwitchSelectAll(bool isChecked)
        {
            if (isChecked)
            {
                mSwitchSellectAll.Checked = true;
                mSwitchSellectAll.TrackDrawable.SetColorFilter(Color.Green, PorterDuff.Mode.Multiply);
            }
            else
            {
                mSwitchSellectAll.Checked = false;
                mSwitchSellectAll.TrackDrawable.SetColorFilter(Color.ParseColor(GetString(Resource.Color.POIFilterSettingButtonDisableColor)), PorterDuff.Mode.Multiply);
            }

            mSwitchSellectAll.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
            // Cleared last, after any CheckedChange raised by the assignment above has already
            // run.
            selectAllFromEventHandler = false;
        }

        /// <summary>
        /// Loads only while no adapter exists. A failed load shows a message and leaves the list
        /// empty. The adapter is created on the UI thread once the settings are in the view model.
        /// The two analytics events record which branch ran.
        /// </summary>
        private void LoadVillageData()
        {
            if (mVillageClusterAdapter == null)
            {
                Analytics.TrackEvent("mVillageClusterAdapter == null " + System.DateTime.Now);
                nearbyVillageFilterSettingViewModel.LoadNearbyVillagesSettingAsync().ContinueWith(task =>
                {
                    RunOnUiThread(() =>
                    {
                        if (task.IsFaulted)
                        {
                            ShowMessage(Localization.Strings.Global_Data_Missing_Text);
                            return;
                        }
                        mVillageClusterAdapter = new VillageClusterAdapter(this, nearbyVillageFilterSettingViewModel);
                        mListViewVillageCluster.Adapter = mVillageClusterAdapter;
                    });
                });
            }
            else
            {
                Analytics.TrackEvent("mVillageClusterAdapter != null " + System.DateTime.Now);
            }
        }

        public void OnClick(View v)
        {
            if (v.Id == Resource.Id.mButtonOk)
            {
                SaveVillageClusterFilterSetting();
            }
            else if (v.Id == Resource.Id.mButtonCanCel)
            {
                this.CloseActivity();
            }
        }

        public override void OnBackPressed()
        {
            this.CloseActivity();
        }

        void SaveVillageClusterFilterSetting()
        {
            nearbyVillageFilterSettingViewModel.SaveNearbyVillagesSetting().ContinueWith(task =>
            {                
                RunOnUiThread(() =>
                {
                    // A failed save keeps the screen open with the choice, and says so.
                    if (task.IsFaulted)
                    {
                        ShowMessage(Localization.Strings.AlertDialog_Title_Error);
                        return;
                    }
                    RefreshViewedName refreshViewed;
                    // The PreviousActivity extra names the screen to refresh. A missing or unknown
                    // name skips the refresh but still closes.
                    if (Enum.TryParse(Intent.GetStringExtra("PreviousActivity"), out refreshViewed))
                    {
                        RefreshViewEventHandler.Instance.Refresh(refreshViewed);
                    }

                    CloseActivity();
                });
            });
        }
    }
}

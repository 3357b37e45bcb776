/*
 * Shows a three-row list of languages, saves the tapped one and then opens the main screen.
 * OnCreate sets the layout and toolbar, builds the view model through the IoC container and gets
 * the Firebase instance before calling ViewDidLoad. ViewDidLoad fills the list and logs a
 * screen-view event. A tap maps the row position to a LanguageCode, logs the change and saves it
 * asynchronously. Both the toolbar's Home item and the back key end in CloseActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;
using Cirrious.CrossCore;
using Firebase.Analytics;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using static Android.Widget.AdapterView;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// Language picker that saves the choice, records analytics and returns to the main screen.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]    
    public class LanguageSettingActivity : BaseActivity, IOnItemClickListener
    {
        ListView mListViewLanguateSelection;
        LanguageSettingAdapter mLanguageAdapter;
        LanguageSettingViewModel languageSettingViewModel;
        FirebaseAnalytics firebaseAnalytics;

        private readonly MyVillageViewModel mMyVillageViewModel;

        public LanguageSettingActivity()
        {
            mMyVillageViewModel = Mvx.IocConstruct<MyVillageViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_language_setting);

			ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.LanguageSetting_Title;

            // Must be built before ViewDidLoad, which hands this view model to the adapter.
            languageSettingViewModel = Mvx.IocConstruct<LanguageSettingViewModel>();
            
            firebaseAnalytics = FirebaseAnalytics.GetInstance(this);
            // Turns collection on each time this screen is created, whatever was set before.
            firebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            // Runs last because it logs through firebaseAnalytics, which is set just above.
            ViewDidLoad();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            // The Home id is the toolbar's up button, and it goes through OnBackPressed so both
            // exits behave the same.
            if (id == global::Android.Resource.Id.Home)
            {
                OnBackPressed();
                // Returning true marks the item as handled, so the base class does not process it
                // again.
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // base.OnBackPressed is not called, so how the screen closes is left entirely to
            // CloseActivity.
            CloseActivity();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
     
        private void ViewDidLoad()
        {
			// Order must match the positions in OnItemClick: 0 is Danish, 1 German, 2 English.
			string[] data = new string[]
            {
                Strings.LanguageSetting_Danish,
                Strings.LanguageSetting_German,
                Strings.LanguageSetting_English
            };  

            mListViewLanguateSelection = FindViewById<ListView>(Resource.Id.listViewLanguage);
            mListViewLanguateSelection.OnItemClickListener = this;
            mListViewLanguateSelection.ChoiceMode = ChoiceMode.Single;

            // The adapter is built once for each instance; any later call would reattach the
            // existing adapter with its first data.
            if (mLanguageAdapter == null)
            {
                mLanguageAdapter = new LanguageSettingAdapter(this, data, languageSettingViewModel);
                mListViewLanguateSelection.Adapter = mLanguageAdapter;
            }
            else
            {
                mListViewLanguateSelection.Adapter = mLanguageAdapter;
            }

            Bundle bundleTracking = new Bundle();
            // The screen name is cut to 36 characters before logging.
            bundleTracking.PutString("screen", StringExtensions.LimitChar(Strings.LanguageSetting_Title, FirebaseConstants.VALUE_LENGTH));
            // Logged once for each OnCreate, since ViewDidLoad is called only from there.
            firebaseAnalytics.LogEvent("view_language_selection", bundleTracking);
        }

        #region IOnItemClickListener implementation
        /// <summary>
        /// The position is the row index in the data array, and the id argument is not used.
        /// </summary>
        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Positions outside 0 to 2 are ignored.
            switch (position)
            {
                case 0:
                    SetCurrentLanguage(LanguageCode.Danish);
                    break;
                case 1:
                    SetCurrentLanguage(LanguageCode.German);
                    break;
                case 2:
                    SetCurrentLanguage(LanguageCode.English);
                    break;
                default:
                    break;
            }
        }

        void SetCurrentLanguage(LanguageCode languageCode)
        {
            Bundle bundleTracking = new Bundle();
            // Logs the enum name, for example "Danish", as the language parameter.
            bundleTracking.PutString("language", languageCode.ToString());
            // The event is logged before the save starts, so it is recorded even if the save
            // fails. ContinueWith also runs after a faulted save, so the main screen opens in that
            // case too.
            firebaseAnalytics.LogEvent("change_language_selection", bundleTracking);
            // The main screen opens once the language is saved, so its texts are in that language.
            languageSettingViewModel.SaveCurrentLanguageAsync(languageCode).ContinueWith(t => RunOnUiThread(() => ActivityController.ShowMainScreen(this)));
        }
        #endregion
    }

}

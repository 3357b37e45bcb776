/*
 * The main screen shows the chosen village and leads to its news, events, map and pick-up service.
 * OnCreate first needs a current village; without one it opens village selection and closes.
 * Otherwise it sets up the entry buttons and starts the weather and download-link loads without
 * waiting for them. Last, it opens any event or news that a deep link put in its intent.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// The main screen: the chosen village with its weather and the entries to its news, calendar,
    /// map and pick-up service.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyVillageActivity : BaseActivity
    {
        private readonly MyVillageViewModel myVillageViewModel;
        private readonly ConfigurationViewModel configurationViewModel;
        private TextView weatherTextView;

        public MyVillageActivity()
        {
            myVillageViewModel = Mvx.IocConstruct<MyVillageViewModel>();
            configurationViewModel = Mvx.IocConstruct<ConfigurationViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var village = myVillageViewModel.CurrentVillage;
            // No village is chosen yet, so village selection opens as the first-start flow rather
            // than from the side menu. This screen finishes so back cannot return to an empty main
            // screen, and returning before SetContentView leaves no views built.
            if (village == null)
            {
                ActivityController.OpenVillageSelectionScreen(this, false);
                Finish();
                return;
            }

            SetContentView(Resource.Layout.MyVillageLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.All);
            ToolbarTitle.Text = Strings.Home_Title;

            FindViewById<TextView>(Resource.Id.villageNameTextView).Text = village.Name;
            weatherTextView = FindViewById<TextView>(Resource.Id.weatherTextView);
            SetUpEntry(Resource.Id.buttonVillageNews, Strings.Home_Menu_VillageNews, () => StartActivity(new Intent(this, typeof(NewsListActivity))));
            SetUpEntry(Resource.Id.buttonCalendar, Strings.Home_Menu_Calendar, () => StartActivity(new Intent(this, typeof(EventListActivity))));
            SetUpEntry(Resource.Id.buttonMap, Strings.Home_Menu_Map, () => StartActivity(new Intent(this, typeof(MapActivity))));
            SetUpEntry(Resource.Id.buttonPickUp, Strings.Home_Menu_PickUp, () => OpenPickUp(village));

            LoadWeather(village);
            // The download link is what the event share sends; it is asked for once per start.
            configurationViewModel.LoadDownloadAppLinkUrlAsync();
            // Runs last, so the detail screen starts after the main screen is set up and sits
            // above it.
            OpenDeepLinkTarget();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            EnableToggleMenu(menu);
            return true;
        }

        private void SetUpEntry(int buttonId, string text, Action open)
        {
            var button = FindViewById<Button>(buttonId);
            button.Text = text;
            button.Click += (sender, e) => open();
        }

        private void LoadWeather(Village village)
        {
            myVillageViewModel.GetWeatherForVillageAsync(village).ContinueWith(task =>
            {
                // A faulted load or null weather leaves the weather text as it was.
                var weather = task.IsFaulted ? null : task.Result;
                if (weather != null)
                {
                    RunOnUiThread(() =>
                    {
                        // Shows at most one decimal: 12.34 shows as 12.3° and 12.0 as 12°,
                        // followed by the description.
                        weatherTextView.Text = string.Format("{0:0.#}° {1}", weather.Temperture, weather.WeatherDescription);
                    });
                }
            });
        }

        /// <summary>
        /// The pick-up service (Landsbylift) is a web address that opens outside the app.
        /// </summary>
        private void OpenPickUp(Village village)
        {
            // A village without a pick-up address gets the missing-data message instead of an
            // empty web request.
            if (string.IsNullOrEmpty(village.Landsbylift))
            {
                ShowMessage(Strings.Global_Data_Missing_Text);
                return;
            }
            StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(village.Landsbylift.ToHttpUrl())));
        }

        /// <summary>
        /// A shared link's event or news opens over the main screen, in the link's language.
        /// </summary>
        private void OpenDeepLinkTarget()
        {
            // These are the Constants keys that ActivityController.OpenMainScreenByDeepLink
            // writes, not ActivityController's own keys.
            var eventId = Intent.GetStringExtra(Constants.EVENT_ID_KEY);
            var newsId = Intent.GetStringExtra(Constants.NEWS_ID);
            // An event id wins when both ids are present, and only the event screen takes the
            // link's language.
            if (!string.IsNullOrEmpty(eventId))
            {
                ActivityController.OpenEventDetailScreen(this, eventId, Intent.GetStringExtra(Constants.LANGUAGE));
            }
            else if (!string.IsNullOrEmpty(newsId))
            {
                ActivityController.OpenNewsDetailScreen(this, newsId);
            }
        }
    }
}

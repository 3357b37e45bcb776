using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// The village's points of interest as markers; the filter dialog chooses the categories shown.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MapActivity : BackNavigationActivity, PointOfInterestFilterSettingDialog.DialogListener
    {
        private readonly MapViewModel mapViewModel;
        private LinearLayout mapView;

        public MapActivity()
        {
            mapViewModel = Mvx.IocConstruct<MapViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MapLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.Map_Title;

            mapView = FindViewById<LinearLayout>(Resource.Id.mapView);
            var filterButton = FindViewById<Button>(Resource.Id.buttonFilter);
            filterButton.Text = Strings.POIFilterSetting_Title;
            filterButton.Click += (sender, e) => PointOfInterestFilterSettingDialog.NewInstance(new Bundle(), mapViewModel).Show(FragmentManager, "poi_filter");

            mapViewModel.PropertyChanged += HandleMapPropertyChanged;
            // The categories are synced first, so the points leave out those switched off.
            mapViewModel.SyncPointOfInterestCategoriesWithServerAsyc().ContinueWith(task => mapViewModel.LoadPointOfInterestsAsync());
        }

        protected override void OnDestroy()
        {
            mapViewModel.PropertyChanged -= HandleMapPropertyChanged;
            base.OnDestroy();
        }

        private void HandleMapPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MapViewModel.ListOfPointOfInterest))
            {
                RunOnUiThread(ShowMarkers);
            }
        }

        /// <summary>
        /// One marker per point: its name, position and address.
        /// </summary>
        private void ShowMarkers()
        {
            mapView.RemoveAllViews();
            foreach (var point in mapViewModel.ListOfPointOfInterest ?? new PointOfInterest[0])
            {
                var marker = new TextView(this);
                marker.Text = string.Format("{0} ({1:0.0000}, {2:0.0000}) {3}", point.PointOfInterestName, point.Latitude, point.Longitude, point.GetFullAddressText());
                mapView.AddView(marker);
            }
        }

        /// <summary>
        /// The filter was saved and the dialog reloads the points: the old markers go until the
        /// new ones arrive.
        /// </summary>
        public void onFinishDialog()
        {
            mapView.RemoveAllViews();
        }
    }
}

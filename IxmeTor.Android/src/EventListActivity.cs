/*
 * Lists events through EventListAdapter, loading them when the screen is created and again
 * whenever the shared RefreshViewEventHandler announces a refresh for this screen. Each load runs
 * in the view model. The first successful load builds the adapter; later loads hand it the new
 * list and tell the ListView to redraw. A tap opens the detail of the event at the tapped
 * position.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Android.Events;
using IxmeTor.Android.Views.Adapters;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// Events of the village and of the nearby villages switched on; reloads when the nearby-village
    /// choice is saved.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventListActivity : BaseActivity
    {
        private readonly EventListViewModel eventListViewModel;
        private EventListAdapter eventListAdapter;
        private ListView eventListView;

        public EventListActivity()
        {
            eventListViewModel = Mvx.IocConstruct<EventListViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ListLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.All);
            ToolbarTitle.Text = Strings.EventList_Title;

            eventListView = FindViewById<ListView>(Resource.Id.itemListView);
            // The adapter exists only after the first load succeeds, so the list has no rows to
            // tap before then.
            eventListView.ItemClick += (sender, e) => ActivityController.OpenEventDetailScreen(this, eventListAdapter.GetVillageEvent(e.Position).Id);

            RefreshViewEventHandler.Instance.RefreshViewed += HandleRefreshViewed;
            LoadEvents();
        }

        protected override void OnDestroy()
        {
            // The handler is a singleton, so its event keeps a reference to this activity until
            // the handler is removed here.
            RefreshViewEventHandler.Instance.RefreshViewed -= HandleRefreshViewed;
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            EnableToggleMenu(menu);
            return true;
        }

        private void HandleRefreshViewed(object source, RefreshViewEventArgs args)
        {
            // Refreshes meant for other screens come through the same event and are ignored.
            if (args.RefreshViewedName == RefreshViewedName.EventListActivity)
            {
                LoadEvents();
            }
        }

        private void LoadEvents()
        {
            eventListViewModel.LoadEventsAsync().ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    // A faulted load or a null list keeps whatever list is already shown and only
                    // reports missing data.
                    if (task.IsFaulted || eventListViewModel.ListOfEvents == null)
                    {
                        ShowMessage(Strings.Global_Data_Missing_Text);
                        return;
                    }
                    if (eventListAdapter == null)
                    {
                        eventListAdapter = new EventListAdapter(this, eventListViewModel);
                        eventListView.Adapter = eventListAdapter;
                    }
                    else
                    {
                        eventListAdapter.SetVillageEvents(eventListViewModel.ListOfEvents);
                        eventListAdapter.NotifyDataSetChanged();
                    }
                });
            });
        }
    }
}

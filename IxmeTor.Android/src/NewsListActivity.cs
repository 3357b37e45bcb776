/*
 * Shows the news list. OnCreate binds the shared list layout, sends item taps to the news detail
 * screen, subscribes to the app-wide refresh event and starts the first load. LoadNews awaits the
 * view model, then on the UI thread creates the adapter on the first successful load or pushes the
 * new list into the existing adapter. The subscription made in OnCreate is removed in OnDestroy.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Android.Events;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// News of the village and of the nearby villages switched on; reloads when the nearby-village
    /// choice is saved.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewsListActivity : BaseActivity
    {
        private readonly NewsListViewModel newsListViewModel;
        private NewsListAdapter newsListAdapter;
        private ListView newsListView;

        public NewsListActivity()
        {
            newsListViewModel = Mvx.IocConstruct<NewsListViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ListLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.All);
            ToolbarTitle.Text = Strings.NewsList_Title;

            newsListView = FindViewById<ListView>(Resource.Id.itemListView);
            // The tapped row is looked up in the adapter by position, and the adapter exists only
            // after the first successful load.
            newsListView.ItemClick += (sender, e) => ActivityController.OpenNewsDetailScreen(this, newsListAdapter.GetNews(e.Position).Id);

            // RefreshViewEventHandler.Instance is a shared singleton. Without the matching removal
            // in OnDestroy, it would keep calling into this activity after the activity is
            // destroyed.
            RefreshViewEventHandler.Instance.RefreshViewed += HandleRefreshViewed;
            LoadNews();
        }

        protected override void OnDestroy()
        {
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
            // Every subscriber receives each refresh, so the name filter makes only refreshes
            // addressed to this screen reload the news.
            if (args.RefreshViewedName == RefreshViewedName.NewsListActivity)
            {
                LoadNews();
            }
        }

        private void LoadNews()
        {
            newsListViewModel.LoadNewsAsync().ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    // A fault and a null list are handled the same way, and the rows already shown
                    // stay as they were.
                    if (task.IsFaulted || newsListViewModel.ListOfNews == null)
                    {
                        ShowMessage(Strings.Global_Data_Missing_Text);
                        return;
                    }
                    if (newsListAdapter == null)
                    {
                        // On creation the adapter is given the view model itself. Later loads pass
                        // the fresh list through SetNewsList, and NotifyDataSetChanged makes the
                        // ListView redraw.
                        newsListAdapter = new NewsListAdapter(this, newsListViewModel);
                        newsListView.Adapter = newsListAdapter;
                    }
                    else
                    {
                        newsListAdapter.SetNewsList(newsListViewModel.ListOfNews);
                        newsListAdapter.NotifyDataSetChanged();
                    }
                });
            });
        }
    }
}

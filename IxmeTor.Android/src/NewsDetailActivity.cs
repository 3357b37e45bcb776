/*
 * Shows one news item on a back-navigation screen. OnCreate reads the news id and an optional
 * notification history id from the intent and passes both to NewsDetailViewModel.LoadNewsAsync.
 * When the load finishes, it moves to the UI thread to fill the four text views. A faulted load
 * and a null News both end in the same missing-data message, and no view is filled.
 */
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
    /// One news item; opened from a notification it also marks that notification read.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewsDetailActivity : BackNavigationActivity
    {
        private readonly NewsDetailViewModel newsDetailViewModel;

        public NewsDetailActivity()
        {
            // The view model comes from the MvvmCross IoC container in the constructor, so it
            // already exists when OnCreate runs.
            newsDetailViewModel = Mvx.IocConstruct<NewsDetailViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NewsDetailLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.NewsDetail_Title;

            var newsId = Intent.GetStringExtra(ActivityController.NewsIdKey);
            // GetStringExtra returns null when the intent has no such extra, and LoadNewsAsync
            // accepts null for this argument.
            var notificationHistoryId = Intent.GetStringExtra(ActivityController.NotificationHistoryIdKey);
            newsDetailViewModel.LoadNewsAsync(newsId, notificationHistoryId).ContinueWith(task =>
            {
                // ContinueWith runs off the UI thread, so the views are touched only inside
                // RunOnUiThread. IsFaulted is checked first so that a failed load reaches the null
                // branch of ShowNews.
                RunOnUiThread(() => ShowNews(task.IsFaulted ? null : newsDetailViewModel.News));
            });
        }

        private void ShowNews(News news)
        {
            if (news == null)
            {
                ShowMessage(Strings.Global_Data_Missing_Text);
                return;
            }
            FindViewById<TextView>(Resource.Id.newsHeadline).Text = news.Headline;
            FindViewById<TextView>(Resource.Id.newsInfo).Text = news.GetListDetailsText();
            FindViewById<TextView>(Resource.Id.newsAuthor).Text = news.Author;
            FindViewById<TextView>(Resource.Id.newsDetail).Text = news.Detail;
        }
    }
}

/*
 * List adapter for news items taken from a NewsListViewModel. It keeps its own reference to the
 * view model's list, SetNewsList only swaps that reference, and Count is 0 while the list is null.
 * GetView inflates or reuses a row and posts the binding to the UI thread. The top divider is
 * hidden on the first row, and official news get a visible municipality label and a highlighted
 * background.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;
using Cirrious.CrossCore;

namespace IxmeTor.Android
{
    public class NewsListAdapter : BaseAdapter<News>
    {
        private Activity activity;
        private IList<News> listOfNews;
        private readonly NewsListViewModel viewModel;

        public NewsListAdapter(Activity activity, NewsListViewModel newsViewModel)
        {
            this.activity = activity;
            // The list reference is read once here. A list later assigned to ListOfNews on the
            // view model is not seen until SetNewsList is called.
            listOfNews = newsViewModel.ListOfNews;
            viewModel = newsViewModel;
        }

        public News GetNews(int position)
        {
            return listOfNews[position];
        }

        public void SetNewsList(IList<News> listOfNews)
        {
            this.listOfNews = listOfNews;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get
            {
                if (listOfNews != null)
                    return listOfNews.Count;
                else
                    return 0;
            }
        }

        public override News this[int position]
        {
            get { return listOfNews[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = LayoutInflater.FromContext(activity).Inflate(Resource.Layout.newslist_item, null);

            News news = null;
            // With a null or empty list the row is returned unbound.
            if (listOfNews != null && listOfNews.Count > 0)
            {
                news = listOfNews[position];

                // The posted action captures view, position and news. If GetView already runs on
                // the UI thread, RunOnUiThread runs it at once.
                activity.RunOnUiThread(() =>
                {
                    if (position == 0) { view.FindViewById<View>(Resource.Id.viewDevTop).Visibility = ViewStates.Invisible; }
                    else { view.FindViewById<View>(Resource.Id.viewDevTop).Visibility = ViewStates.Visible; }

                    if (news.IsOfficialNews)
                    {
                        view.FindViewById<TextView>(Resource.Id.OfficialNewsTextView).Visibility = ViewStates.Visible;
                        // Colors come from color resources read as strings and parsed, so each one
                        // must hold a value ParseColor accepts, such as "#RRGGBB".
                        view.FindViewById<LinearLayout>(Resource.Id.mainNewsList).SetBackgroundColor(Color.ParseColor(activity.GetString(Resource.Color.VILLAGE_MUNICIPALITY_NAME)));
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.OfficialNewsTextView).Visibility = ViewStates.Gone;
                        view.FindViewById<LinearLayout>(Resource.Id.mainNewsList).SetBackgroundColor(Color.ParseColor(activity.GetString(Resource.Color.white)));
                    }

                    // The municipality name is set in both cases, even when the label is hidden.
                    view.FindViewById<TextView>(Resource.Id.OfficialNewsTextView).Text = news.MunicipalityName;
                    view.FindViewById<TextView>(Resource.Id.listNews_headline).Text = news.Headline;
                    view.FindViewById<TextView>(Resource.Id.listNews_details).Text = news.GetListDetailsText();
                });
            }

            return view;
        }
    }
}

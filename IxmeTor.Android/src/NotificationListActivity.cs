/*
 * Lists the device's notifications. A tap goes to the news detail when the notification names a
 * news id, and to the notification detail otherwise. Loading is driven by OnResume rather than
 * OnCreate, so coming back from a detail screen reloads the list and repaints its read state.
 * RefreshNotificationList awaits the view model and, on the UI thread, creates the nested adapter
 * once and then hands it each new list.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using Notification = IxmeTor.Core.Notification;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// The notifications sent to the device; a tap opens the news it tells about, or the message.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NotificationListActivity : BaseActivity
    {
        private readonly NotificationListViewModel notificationListViewModel;
        private NotificationListAdapter notificationListAdapter;
        private ListView notificationListView;

        public NotificationListActivity()
        {
            notificationListViewModel = Mvx.IocConstruct<NotificationListViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ListLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.All);
            ToolbarTitle.Text = Strings.NotificationList_Title;

            notificationListView = FindViewById<ListView>(Resource.Id.itemListView);
            // The clicked position indexes the adapter's current list, which SetNotifications
            // replaces on every reload.
            notificationListView.ItemClick += (sender, e) => OpenNotification(notificationListAdapter[e.Position]);
        }

        /// <summary>
        /// Reloaded on every resume, so a notification read in its detail shows as read.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            RefreshNotificationList();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            EnableToggleMenu(menu);
            return true;
        }

        /// <summary>
        /// Each call starts a fresh load. The adapter is created only on the first successful load,
        /// and later loads just swap its list.
        /// </summary>
        public void RefreshNotificationList()
        {
            notificationListViewModel.LoadNotificationsAsync().ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    if (task.IsFaulted || notificationListViewModel.ListOfNotifications == null)
                    {
                        ShowMessage(Strings.Global_Data_Missing_Text);
                        return;
                    }
                    if (notificationListAdapter == null)
                    {
                        notificationListAdapter = new NotificationListAdapter(this);
                        notificationListView.Adapter = notificationListAdapter;
                    }
                    // SetNotifications also runs right after the adapter is created, because a new
                    // adapter starts with an empty list.
                    notificationListAdapter.SetNotifications(notificationListViewModel.ListOfNotifications);
                });
            });
        }

        private void OpenNotification(Notification notification)
        {
            // A notification with a news id opens the news detail with its history id as well,
            // which NewsDetailViewModel passes on so the notification is marked read. Otherwise
            // the notification detail gets only the history id.
            if (!string.IsNullOrEmpty(notification.NewsId))
            {
                ActivityController.OpenNewsDetailScreen(this, notification.NewsId, notification.NotificationHistoryId);
            }
            else
            {
                ActivityController.OpenNotificationDetailScreen(this, notification.NotificationHistoryId);
            }
        }

        /// <summary>
        /// One row per notification: its title, and its detail; unread rows are highlighted.
        /// </summary>
        private class NotificationListAdapter : BaseAdapter<Notification>
        {
            private readonly Activity activity;
            /// <summary>
            /// The list starts empty, so Count is 0 until the first SetNotifications.
            /// </summary>
            private IList<Notification> notifications = new List<Notification>();

            public NotificationListAdapter(Activity activity)
            {
                this.activity = activity;
            }

            public void SetNotifications(IList<Notification> notifications)
            {
                // The adapter keeps the caller's list itself. NotifyDataSetChanged makes the
                // ListView query Count and GetView again.
                this.notifications = notifications;
                NotifyDataSetChanged();
            }

            public override Notification this[int position]
            {
                get { return notifications[position]; }
            }

            public override int Count
            {
                get { return notifications.Count; }
            }

            public override long GetItemId(int position)
            {
                // Row ids are simply positions, so they do not stay with a notification across
                // reloads.
                return position;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled row passed in as convertView is reused; otherwise a new row is
                // inflated without a parent.
                var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.item_notification, null);
                string title;
                string detail;
                PushNotificationViewModel.GetTitleAndDetailFromAlertMessage(notifications[position].AlertMessage, out title, out detail);
                view.FindViewById<TextView>(Resource.Id.notificationTitle).Text = title;
                view.FindViewById<TextView>(Resource.Id.notificationDetail).Text = detail;
                // Read rows get white, and unread rows get the village-selected background color.
                var colorId = notifications[position].IsRead ? Resource.Color.white : Resource.Color.villageSelectedBackground;
                view.SetBackgroundColor(activity.Resources.GetColor(colorId));
                return view;
            }
        }
    }
}

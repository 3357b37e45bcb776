/*
 * Shows one push notification message. OnCreate takes the notification history id from the intent
 * and passes it to NotificationDetailViewModel. When the load completes, the UI thread splits the
 * notification's alert message into title and detail, using the same helper as the notification
 * list and the push service. A failed load or a null notification shows the missing-data message.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using Notification = IxmeTor.Core.Notification;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// One notification message; reading it marks it read.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NotificationDetailActivity : BackNavigationActivity
    {
        private readonly NotificationDetailViewModel notificationDetailViewModel;

        public NotificationDetailActivity()
        {
            notificationDetailViewModel = Mvx.IocConstruct<NotificationDetailViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NotificationDetailLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.NotificationDetail_Title;

            var notificationHistoryId = Intent.GetStringExtra(ActivityController.NotificationHistoryIdKey);
            notificationDetailViewModel.LoadNotificationAsync(notificationHistoryId).ContinueWith(task =>
            {
                // IsFaulted is checked before Notification is read, so a failure reaches the null
                // branch of ShowNotification.
                RunOnUiThread(() => ShowNotification(task.IsFaulted ? null : notificationDetailViewModel.Notification));
            });
        }

        private void ShowNotification(Notification notification)
        {
            if (notification == null)
            {
                ShowMessage(Strings.Global_Data_Missing_Text);
                return;
            }
            string title;
            string detail;
            // Title and detail are both derived from the single alert string.
            PushNotificationViewModel.GetTitleAndDetailFromAlertMessage(notification.AlertMessage, out title, out detail);
            FindViewById<TextView>(Resource.Id.notificationTitle).Text = title;
            FindViewById<TextView>(Resource.Id.notificationDetail).Text = detail;
        }
    }
}

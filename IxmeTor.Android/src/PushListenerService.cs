/*
 * Handles each incoming GCM message in one of two ways. If the app's current activity has window
 * focus, the whole data bundle is rebroadcast with BaseActivity.BroadcastAction and nothing is
 * posted to the tray. Otherwise the "alert" string is split into title and detail, and a tray
 * notification is built whose tap broadcasts the same bundle to NotificationReceiverService.
 */
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.OS;
using Android.Support.V4.App;
using IxmeTor.Core;

namespace IxmeTor.Android
{
    /// <summary>
    /// Gets each push from GCM. With a screen in front the message goes to that screen's banner
    /// receiver; otherwise a notification is posted whose tap reaches NotificationReceiverService.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class PushListenerService : GcmListenerService
    {
        public override void OnMessageReceived(string from, Bundle data)
        {
            var currentActivity = ((ApplicationController)ApplicationContext).GetCurrentActivity();
            // A current activity that exists but lacks window focus still takes the tray path.
            if (currentActivity != null && currentActivity.HasWindowFocus)
            {
                SendBroadcast(new Intent(BaseActivity.BroadcastAction).PutExtras(data));
                return;
            }

            string title;
            string detail;
            PushNotificationViewModel.GetTitleAndDetailFromAlertMessage(data.GetString("alert"), out title, out detail);

            var tapIntent = new Intent(this, typeof(NotificationReceiverService)).PutExtras(data);
            var notification = new NotificationCompat.Builder(this)
                .SetSmallIcon(Resource.Drawable.icon_notification_message)
                .SetContentTitle(title)
                .SetContentText(detail)
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetBroadcast(this, 0, tapIntent, PendingIntentFlags.UpdateCurrent))
                .Build();
            // Notification id 0 is used every time, so a new push replaces the previous tray entry
            // instead of adding another.
            NotificationManagerCompat.From(this).Notify(0, notification);
        }
    }
}

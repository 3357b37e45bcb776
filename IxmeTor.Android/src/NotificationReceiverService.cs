/*
 * Routes a tapped push notification to the right screen, depending on whether the app already has
 * a current activity. If it does and the broadcast carries extras, the news, notification and
 * history ids are copied onto that activity's intent and the detail screen is opened from it.
 * Otherwise the app is cold-started through AppInitializeActivity with the same ids attached.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;

namespace IxmeTor.Android
{
    [BroadcastReceiver(Enabled = true)]
    public class NotificationReceiverService : WakefulBroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Assumes the application context is an ApplicationController; a null activity sends
            // control to the cold-start branch.
            var activity = ((ApplicationController)context.ApplicationContext).GetCurrentActivity();
            Bundle extras = intent.Extras;
            if (extras != null && activity !=null)
            {
                // The ids go onto the running activity's own Intent, which is then passed to the
                // detail-screen navigation.
                activity.Intent.PutExtra("newsId", extras.GetString("newsId"));
                activity.Intent.PutExtra("notificationId", extras.GetString("notificationId"));
                activity.Intent.PutExtra("notificationHistoryId", extras.GetString("notificationHistoryId"));
               
                ActivityController.GotoNotificationMessageDetailScreenFromNotificationCenter(activity);
            }
            else
            {
                GotoAppInitializeActivity(context, extras);
            }
        }

        void GotoAppInitializeActivity(Context context, Bundle bundel)
        {
            Intent intent = new Intent(context, typeof(AppInitializeActivity));
            // Starting an activity from a receiver's non-activity context requires the NewTask
            // flag.
            intent.SetFlags(ActivityFlags.NewTask);
            // When the broadcast had no extras, each id is stored as null.
            intent.PutExtra("newsId", bundel?.GetString("newsId"));
            intent.PutExtra("notificationId", bundel?.GetString("notificationId"));
            intent.PutExtra("notificationHistoryId", bundel?.GetString("notificationHistoryId"));
            context.StartActivity(intent);
        }
    }
}

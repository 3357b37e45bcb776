using Android.App;
using Android.Content;

namespace IxmeTor.Android
{
    /// <summary>
    /// Opens the app's screens; the extras each screen reads are named here.
    /// </summary>
    public static class ActivityController
    {
        public const string NewsIdKey = "newsId";
        public const string NotificationIdKey = "notificationId";
        public const string NotificationHistoryIdKey = "notificationHistoryId";
        public const string EventIdKey = "eventId";
        public const string LanguageKey = "language";
        public const string EventDetailKey = "eventDetail";
        public const string IsFromSideMenuKey = "isFromSideMenu";
        public const string PreviousActivityKey = "PreviousActivity";

        /// <summary>
        /// The main screen becomes the only screen, so back from it leaves the app.
        /// </summary>
        public static void ShowMainScreen(Activity activity)
        {
            activity.StartActivity(MainScreenIntent(activity));
        }

        /// <summary>
        /// Goes back to the main screen that is open, closing the screens above it.
        /// </summary>
        public static void OpenMainScreen(Activity activity)
        {
            var intent = new Intent(activity, typeof(MyVillageActivity));
            intent.SetFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// The main screen opens the linked event or news once it is shown.
        /// </summary>
        public static void OpenMainScreenByDeepLink(Activity activity, string eventId, string newsId, string language)
        {
            var intent = MainScreenIntent(activity);
            intent.PutExtra(Constants.EVENT_ID_KEY, eventId);
            intent.PutExtra(Constants.NEWS_ID, newsId);
            intent.PutExtra(Constants.LANGUAGE, language);
            activity.StartActivity(intent);
        }

        public static void OpenNotificationListScreen(Activity activity)
        {
            activity.StartActivity(new Intent(activity, typeof(NotificationListActivity)));
        }

        /// <summary>
        /// From the side menu the screen keeps the menu and back returns; on the first start it is
        /// the only way on.
        /// </summary>
        public static void OpenVillageSelectionScreen(Activity activity, bool isFromSideMenu)
        {
            var intent = new Intent(activity, typeof(VillageSelectionActivity));
            intent.PutExtra(IsFromSideMenuKey, isFromSideMenu);
            activity.StartActivity(intent);
        }

        public static void OpenLanguageSettingScreen(Activity activity)
        {
            activity.StartActivity(new Intent(activity, typeof(LanguageSettingActivity)));
        }

        /// <summary>
        /// The caller's class name lets the nearby-village screen refresh it after saving.
        /// </summary>
        public static void OpenClusterSettingScreen(Activity activity)
        {
            var intent = new Intent(activity, typeof(VillageClusterActivity));
            intent.PutExtra(PreviousActivityKey, activity.GetType().Name);
            activity.StartActivity(intent);
        }

        public static void OpenNewsDetailScreen(Activity activity, string newsId, string notificationHistoryId = null)
        {
            var intent = new Intent(activity, typeof(NewsDetailActivity));
            intent.PutExtra(NewsIdKey, newsId);
            intent.PutExtra(NotificationHistoryIdKey, notificationHistoryId);
            activity.StartActivity(intent);
        }

        public static void OpenEventDetailScreen(Activity activity, string eventId, string language = null)
        {
            var intent = new Intent(activity, typeof(EventDetailActivity));
            intent.PutExtra(EventIdKey, eventId);
            intent.PutExtra(LanguageKey, language);
            activity.StartActivity(intent);
        }

        public static void OpenNotificationDetailScreen(Activity activity, string notificationHistoryId)
        {
            var intent = new Intent(activity, typeof(NotificationDetailActivity));
            intent.PutExtra(NotificationHistoryIdKey, notificationHistoryId);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// Reads the ids that a notification tap wrote onto the activity's intent: a news id opens
        /// the news (which marks the notification read), otherwise the notification itself opens.
        /// </summary>
        public static void GotoNotificationMessageDetailScreenFromNotificationCenter(Activity activity)
        {
            var newsId = activity.Intent.GetStringExtra(NewsIdKey);
            var notificationHistoryId = activity.Intent.GetStringExtra(NotificationHistoryIdKey);

            if (!string.IsNullOrEmpty(newsId))
            {
                OpenNewsDetailScreen(activity, newsId, notificationHistoryId);
            }
            else if (!string.IsNullOrEmpty(notificationHistoryId))
            {
                OpenNotificationDetailScreen(activity, notificationHistoryId);
            }
        }

        private static Intent MainScreenIntent(Activity activity)
        {
            var intent = new Intent(activity, typeof(MyVillageActivity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            return intent;
        }
    }
}

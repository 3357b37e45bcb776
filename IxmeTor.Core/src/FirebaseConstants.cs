/*
 * Holds the fixed strings the app sends to Firebase Analytics: event names, one user property name
 * and parameter keys, together with length limits for keys and values. The user property and the
 * village parameter key share the value "village".
 */
namespace IxmeTor.Core
{
    /// <summary>
    /// Firebase constants: https://support.google.com/firebase/answer/6317485
    /// </summary>
    public class FirebaseConstants
    {
        #region Screen View Event List
        /// <summary>
        /// Each value is sent exactly as the event name, so editing one makes later logs count
        /// under a new name instead of renaming the old event.
        /// </summary>
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_HOME_PAGE = "view_home_page";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_VILLAGE_NEWS = "view_village_news";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_NEWS_STORY = "view_news_story";
        /// <summary>
        /// START_SUBMIT_NEWS and SUBMIT_NEWS carry two distinct names, start_submit_news and
        /// submit_news_story, so the two steps are counted apart.
        /// </summary>
        public const string FIREBASE_ANALYTIC_EVENT_START_SUBMIT_NEWS = "start_submit_news";
        public const string FIREBASE_ANALYTIC_EVENT_SUBMIT_NEWS = "submit_news_story";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_VILLAGE_LIFT = "view_village_lift";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_VILLAGE_CALENDAR = "view_village_calendar";
        /// <summary>
        /// VIEW_VILLAGE_CALENDAR and VIEW_EVENT_CALENDAR are separate names, view_village_calendar
        /// and view_event_calendar.
        /// </summary>
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_EVENT_CALENDAR = "view_event_calendar";
        public const string FIREBASE_ANALYTIC_EVENT_SAVE_EVENT_TO_PHONE = "save_event_to_phone";
        public const string FIREBASE_ANALYTIC_EVENT_SHARE_EVENT = "share_event";
        public const string FIREBASE_ANALYTIC_EVENT_SIGNUP_EVENT = "signup_event";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_VILLAGE_MAP = "view_village_map";
        /// <summary>
        /// VIEW_POI and VIEW_POI_DETAIL_SCREEN are separate names, view_poi and view_poi_detail;
        /// the detail value has no screen suffix even though the constant name does.
        /// </summary>
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_POI = "view_poi";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_POI_DETAIL_SCREEN = "view_poi_detail";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_MAP_SETTING = "view_map_setting";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_MESSAGE_LIST = "view_message_list";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_MESSAGE = "view_message";
        /// <summary>
        /// As with the POI detail constant, the value view_village_selection leaves out the SCREEN
        /// part of the constant name, and so does view_language_selection below.
        /// </summary>
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_VILLAGE_SELECTION_SCREEN = "view_village_selection";
        public const string FIREBASE_ANALYTIC_EVENT_CHANGE_VILLAGE = "change_village";
        public const string FIREBASE_ANALYTIC_EVENT_VIEW_LANGUAGE_SELECTION_SCREEN = "view_language_selection";
        public const string FIREBASE_ANALYTIC_EVENT_CHANGE_LANGUAGE_SELECTION = "change_language_selection";
        #endregion
        #region User properties
        /// <summary>
        /// Village: selected village
        /// </summary>
        public const string FIREBASE_ANALYTIC_USER_PROPERTY_VILLAGE = "village";
        #endregion

        #region Parameter keys
        /// <summary>
        /// Id of point of interest
        /// </summary>
        public const string FIREBASE_ANALYTIC_KEY_POI = "poi";
        /// <summary>
        /// Name of actived page
        /// </summary>
        public const string FIREBASE_ANALYTIC_KEY_SCREEN = "screen";
        /// <summary>
        /// Name of actived village
        /// </summary>
        public const string FIREBASE_ANALYTIC_KEY_VILLAGE = "village";
        #endregion

        #region Constants
        /// <summary>
        /// Maximum number of characters for a key (24)
        /// </summary>
        public const int KEY_LENGTH = 24;
        /// <summary>
        /// Maximum number of characters for a value, no matter the type (36) 
        /// </summary>
        public const int VALUE_LENGTH = 36;

        #endregion
    }

}

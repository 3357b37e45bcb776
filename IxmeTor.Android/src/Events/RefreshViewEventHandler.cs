/*
 * Gives callers one shared object for announcing that a named view should refresh, and passes each
 * announcement to every subscriber of RefreshViewed.
 */
namespace IxmeTor.Android.Events
{
    public class RefreshViewEventHandler
    {
        private static RefreshViewEventHandler instance;

        public event RefreshViewEvent RefreshViewed;

        private RefreshViewEventHandler()
        {
        }

        public static RefreshViewEventHandler Instance
        {
            get
            {
                // Created on first access, and later calls return that same object.
                if (instance == null)
                {
                    instance = new RefreshViewEventHandler();
                }
                return instance;
            }
        }

        public void Refresh(RefreshViewedName view)
        {
            OnRefreshViewed(view);
        }
        public virtual void OnRefreshViewed(RefreshViewedName view)
        {
            // The event is null when nobody has subscribed, so the check avoids a
            // NullReferenceException and the refresh request is dropped.
            if (RefreshViewed != null)
            {
                RefreshViewed(this, new RefreshViewEventArgs() { RefreshViewedName = view });
            }
        }

        public delegate void RefreshViewEvent(object source, RefreshViewEventArgs args);
    }
}

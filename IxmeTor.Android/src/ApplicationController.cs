using System;
using Android.App;
using Android.Runtime;

namespace IxmeTor.Android
{
    /// <summary>
    /// The app's Application: starts the app's registrations and knows the screen in front.
    /// </summary>
    [Application]
    public class ApplicationController : Application
    {
        private Activity currentActivity;

        public ApplicationController(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // The container must be ready before the first activity is built, because activities
            // resolve their view models in their constructors.
            App.Initialize(this);
        }

        /// <summary>
        /// The activity last resumed; null when none is in front.
        /// </summary>
        public Activity GetCurrentActivity()
        {
            return currentActivity;
        }

        public void SetCurrentActivity(Activity activity)
        {
            currentActivity = activity;
        }
    }
}

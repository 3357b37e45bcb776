/*
 * Base fragment that captures the context of the container it is inflated into, so subclasses can
 * use the protected context field once OnCreateView has run.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using IxmeTor.Core;
using Cirrious.CrossCore;

namespace IxmeTor.Android
{
    public class BaseFragment : Fragment
    {
        /// <summary>
        /// Null until OnCreateView runs, and taken from the parent container rather than from the
        /// hosting activity.
        /// </summary>
        protected Context context;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

      public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            context = container.Context;

            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}

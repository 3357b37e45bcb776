using Android.App;
using Android.Content;
using Android.OS;

namespace IxmeTor.Android
{
    /// <summary>
    /// Dialog base that keeps its host activity's context for subclasses.
    /// </summary>
    public class BaseDialog : DialogFragment
    {
        protected Context context;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            context = Activity;
        }
    }
}

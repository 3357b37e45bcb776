using Android.Views;

namespace IxmeTor.Android
{
    /// <summary>
    /// Base of the screens shown with a back button and no side menu: the toolbar's home button
    /// and the back key close the screen instead of sending the app to the background.
    /// </summary>
    public abstract class BackNavigationActivity : BaseActivity
    {
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            CloseActivity();
        }
    }
}

// Plain stand-in of the Android support libraries v4 and v7 (AppCompat activity and action bar,
// toolbar, switch, drawer, permission helpers, wakeful receiver) for the device stand-in.
using System;
using Android.App;
using Android.Content;
using Android.Views;
using DeviceStandIn;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
    }

    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults);
        }

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            // The real helper returns true once the user has denied the permission without
            // choosing not to be asked again; this stub always returns false, so rationale
            // branches are never taken.
            return false;
        }

        /// <summary>The stand-in grants every permission it is asked for.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            // No dialog is shown and the user cannot refuse: every permission asked for comes back
            // Granted on the next UI turn.
            var granted = Array.ConvertAll(permissions, p => Android.Content.PM.Permission.Granted);
            Device.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, granted));
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission)
        {
            // The real check reports Denied for runtime permissions not yet granted; here every
            // permission reads as Granted.
            return Android.Content.PM.Permission.Granted;
        }
    }

    public abstract class WakefulBroadcastReceiver : BroadcastReceiver
    {
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>Opens and closes its drawers at once and tells its listener.</summary>
    public class DrawerLayout : ViewGroup
    {
        private IDrawerListener listener;
        private View openDrawer;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public interface IDrawerListener
        {
            void OnDrawerOpened(View drawerView);
            void OnDrawerClosed(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
        }

        public void SetDrawerListener(IDrawerListener drawerListener)
        {
            listener = drawerListener;
        }

        public bool IsDrawerOpen(View drawer)
        {
            return openDrawer != null && openDrawer == drawer;
        }

        public void OpenDrawer(View drawer)
        {
            if (IsDrawerOpen(drawer))
            {
                return;
            }
            // The real layout animates the drawer and reports many slide offsets on the way; this
            // stub jumps straight to offset 1 and then reports the drawer as opened.
            openDrawer = drawer;
            listener?.OnDrawerSlide(drawer, 1f);
            listener?.OnDrawerOpened(drawer);
        }

        public void CloseDrawer(View drawer)
        {
            if (!IsDrawerOpen(drawer))
            {
                return;
            }
            openDrawer = null;
            listener?.OnDrawerSlide(drawer, 0f);
            listener?.OnDrawerClosed(drawer);
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public bool HomeButtonEnabled { get; private set; }
        public bool DisplayHomeAsUp { get; private set; }
        public bool DisplayShowHome { get; private set; }
        public int HomeAsUpIndicator { get; private set; }

        public void SetHomeButtonEnabled(bool enabled) { HomeButtonEnabled = enabled; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUp = showHomeAsUp; }
        public void SetDisplayShowHomeEnabled(bool showHome) { DisplayShowHome = showHome; }
        public void SetHomeAsUpIndicator(int resId) { HomeAsUpIndicator = resId; }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>The toolbar set here; null until SetSupportActionBar.</summary>
        public Android.Support.V7.Widget.Toolbar SupportToolbar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            SupportActionBar = new ActionBar();
        }
    }

    /// <summary>Follows the drawer; the hamburger animation is not drawn.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
        }

        public virtual void OnDrawerOpened(View drawerView)
        {
        }

        public virtual void OnDrawerClosed(View drawerView)
        {
        }

        public virtual void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }

        public void SyncState()
        {
        }

        /// <summary>The app's drawer is not the start drawer the toggle opens, so nothing happens.</summary>
        public bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public string Title { get; set; }
    }

    public class SwitchCompat : Android.Widget.CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public Android.Graphics.Drawables.Drawable TrackDrawable { get; } = new Android.Graphics.Drawables.Drawable();
        public Android.Graphics.Drawables.Drawable ThumbDrawable { get; } = new Android.Graphics.Drawables.Drawable();
    }
}

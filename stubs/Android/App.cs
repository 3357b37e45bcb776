// Plain stand-in of Android.App, Android.Content (+PM, Res) and Android.OS for the device stand-in:
// application, activities with their lifecycle, services, intents, broadcasts, dialogs and
// fragments, driven by DeviceStandIn.Device on its UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using DeviceStandIn;

namespace Android.App
{
    /// <summary>
    /// Imitates the Android application, content, package, resource and OS classes for a simulated
    /// device. Activities, services, dialogs, intents and broadcasts do little on their own: they
    /// pass launches, finishes, broadcasts and records of what is shown to the static Device, and
    /// Device drives the Perform lifecycle methods on its UI thread.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    public enum Result
    {
        Ok = -1
    }

    public class Application : ContextWrapper
    {
        public Application() : base(null)
        {
        }

        public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(null)
        {
        }

        public static Context Context
        {
            get { return Device.Application; }
        }

        public override Context ApplicationContext
        {
            get { return this; }
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : ContextWrapper
    {
        private View contentView;
        private IMenu menu;

        public Activity() : base(null)
        {
        }

        public Intent Intent { get; set; }
        public Application Application { get; private set; }
        public bool IsFinishing { get; private set; }
        internal bool IsResumed { get; private set; }

        /// <summary>True while the activity is resumed and in front of the user.</summary>
        public bool HasWindowFocus
        {
            get { return IsResumed && !Device.InBackground; }
        }
        private bool started;
        private bool destroyed;

        /// <summary>On a phone an activity is the task's root when nothing lies below it.</summary>
        public bool IsTaskRoot
        {
            get { lock (Device.Activities) { return Device.Activities.FirstOrDefault() == this; } }
        }

        public Activity Parent
        {
            get { return null; }
        }

        /// <summary>
        /// A fixed name here, where Android returns the package of the running app.
        /// </summary>
        public string PackageName
        {
            get { return "com.caldevik.villageapp"; }
        }

        public Android.Content.PM.PackageManager PackageManager
        {
            get { return new Android.Content.PM.PackageManager(); }
        }

        public LayoutInflater LayoutInflater
        {
            get { return LayoutInflater.FromContext(this); }
        }

        public MenuInflater MenuInflater
        {
            get { return new MenuInflater(); }
        }

        public FragmentManager FragmentManager
        {
            // A new FragmentManager on each read here, where Android gives back the activity's
            // single manager.
            get { return new FragmentManager(this); }
        }

        /// <summary>The view set by SetContentView, for the shell to print.</summary>
        public View ContentView
        {
            get { return contentView; }
        }

        /// <summary>The options menu as created after the first resume.</summary>
        public IMenu OptionsMenu
        {
            get { return menu; }
        }

        internal void Attach(Application application, Intent intent)
        {
            Application = application;
            Intent = intent;
            AttachBaseContext(application);
        }

        internal void PerformCreate()
        {
            // OnCreate always gets a null bundle here, where Android passes the saved state when
            // it recreates an activity.
            OnCreate(null);
        }

        internal void PerformStart()
        {
            started = true;
            OnStart();
        }

        internal void PerformResume()
        {
            IsResumed = true;
            OnResume();
            if (menu == null && !IsFinishing)
            {
                menu = new Menu(this);
                OnCreateOptionsMenu(menu);
            }
        }

        internal void PerformRestart()
        {
            if (!started)
            {
                PerformStart();
            }
            PerformResume();
        }

        internal void PerformPause()
        {
            IsResumed = false;
            OnPause();
        }

        internal void PerformStop()
        {
            if (started)
            {
                started = false;
                OnStop();
            }
        }

        /// <summary>Its dialogs go with it.</summary>
        internal void PerformDestroy()
        {
            destroyed = true;
            Device.Dialogs.Where(d => d.Activity == this).ToList().ForEach(d => d.Dismiss());
            OnDestroy();
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void SetContentView(int layoutResID)
        {
            contentView = Device.Resources.Inflate(this, layoutResID, null, false);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return contentView == null ? null : contentView.FindViewById<T>(id);
        }

        public void RunOnUiThread(Action action)
        {
            if (Device.IsUiThread)
            {
                action();
            }
            else
            {
                Device.Post(action);
            }
        }

        public void Finish()
        {
            if (IsFinishing || destroyed)
            {
                return;
            }
            IsFinishing = true;
            if (Device.Activities.Contains(this))
            {
                Device.Finish(this);
            }
        }

        /// <summary>
        /// nonRoot is ignored and the result is always true here; Android, with nonRoot false,
        /// moves the task only from its root activity and otherwise returns false.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            Device.MoveTaskToBack();
            return true;
        }

        /// <summary>
        /// The result is dropped here, where Android keeps it and delivers it to the caller's
        /// OnActivityResult when this activity finishes.
        /// </summary>
        public void SetResult(Result resultCode, Intent data)
        {
        }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(null)
        {
        }

        internal void Attach(Application application)
        {
            AttachBaseContext(application);
        }

        public virtual void OnCreate()
        {
        }
    }

    /// <summary>Handles each started intent on a worker thread, as the phone's IntentService does.</summary>
    public abstract class IntentService : Service
    {
        /// <summary>
        /// The name is ignored here; Android uses it to name the worker thread.
        /// </summary>
        protected IntentService(string name)
        {
        }

        internal void HandleIntent(Intent intent)
        {
            OnHandleIntent(intent);
        }

        protected abstract void OnHandleIntent(Intent intent);
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog()
        {
            Window = new Window();
        }

        public Window Window { get; private set; }
        public bool IsShowing { get; internal set; }
        public bool Cancelable { get; private set; } = true;
        public View ContentView { get; internal set; }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public virtual void Dismiss()
        {
            IsShowing = false;
        }
    }

    /// <summary>An alert records what it shows; the shell presses its buttons.</summary>
    public class AlertDialog : Dialog
    {
        public const int ThemeHoloLight = 3;
        public const int ThemeDeviceDefaultLight = 5;

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string PositiveText { get; private set; }
        private EventHandler<DialogClickEventArgs> positive;

        /// <summary>Presses the positive button: its handler runs and the alert closes.</summary>
        public void PressPositive()
        {
            Dismiss();
            positive?.Invoke(this, new DialogClickEventArgs(-1));
        }

        public override void Dismiss()
        {
            base.Dismiss();
            lock (Device.Alerts) { Device.Alerts.Remove(this); }
        }

        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            /// <summary>
            /// Context and theme are ignored here, where Android styles the alert with them.
            /// </summary>
            public Builder(Context context, int themeResId)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.SetCancelable(cancelable);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.PositiveText = text;
                dialog.positive = handler;
                return this;
            }

            /// <summary>
            /// Every Create or Show returns the one dialog this builder fills, where Android builds
            /// a new dialog on each call.
            /// </summary>
            public AlertDialog Create()
            {
                return dialog;
            }

            public AlertDialog Show()
            {
                dialog.IsShowing = true;
                lock (Device.Alerts) { Device.Alerts.Add(dialog); }
                Device.Record("alert: " + (dialog.Title != null ? dialog.Title + " - " : string.Empty) + dialog.Message);
                return dialog;
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnStop()
        {
        }
    }

    public enum DialogFragmentStyle
    {
        Normal = 0,
        NoTitle = 1
    }

    /// <summary>Shown over its activity: created, given its view, started; Dismiss stops it.</summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        /// <summary>
        /// Does nothing here, where Android applies the style and theme to the dialog it creates.
        /// </summary>
        public void SetStyle(DialogFragmentStyle style, int theme)
        {
        }

        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            Device.Post(() =>
            {
                OnCreate(null);
                Dialog = new Dialog { IsShowing = true };
                Dialog.ContentView = OnCreateView(Activity.LayoutInflater, null, null);
                lock (Device.Dialogs) { Device.Dialogs.Add(this); }
                Device.Record("dialog: " + GetType().Name);
                OnStart();
            });
        }

        public void Dismiss()
        {
            if (Dialog == null || !Dialog.IsShowing)
            {
                return;
            }
            Dialog.Dismiss();
            lock (Device.Dialogs) { Device.Dialogs.Remove(this); }
            OnStop();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; private set; }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string TelephonyService = "phone";

        public virtual Context ApplicationContext
        {
            get { return Device.Application; }
        }

        public Android.Content.Res.Resources Resources
        {
            get { return new Android.Content.Res.Resources(); }
        }

        public Android.Content.Res.AssetManager Assets
        {
            get { return new Android.Content.Res.AssetManager(); }
        }

        public ContentResolver ContentResolver
        {
            get { return new ContentResolver(); }
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        /// <summary>Java's positional format (%1$s) filled with the given values.</summary>
        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            // Only positional %n$s markers are rewritten, so "%1$s of %2$s" becomes "{0} of {1}".
            // A plain %s or %d stays as text here, where Android formats it, and a literal brace
            // in the text makes string.Format throw.
            var format = System.Text.RegularExpressions.Regex.Replace(GetString(resId), @"%(\d+)\$s", m => "{" + (int.Parse(m.Groups[1].Value) - 1) + "}");
            return string.Format(format, formatArgs.Select(a => (object)a?.ToString()).ToArray());
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                case TelephonyService:
                    return new Android.Telephony.TelephonyManager();
            }
            // Any other name gives null here, where Android returns the named system service.
            return null;
        }

        public void StartActivity(Intent intent)
        {
            Device.StartActivity(intent);
        }

        public void StartService(Intent intent)
        {
            Device.StartService(this, intent);
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Device.RegisterReceiver(this, receiver, filter);
            // Always null here, where Android returns the current sticky broadcast that matches
            // the filter, if there is one.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            Device.UnregisterReceiver(receiver);
        }

        public void SendBroadcast(Intent intent)
        {
            Device.SendBroadcast(intent);
        }
    }

    public class ContextWrapper : Context
    {
        private Context baseContext;

        public ContextWrapper(Context @base)
        {
            baseContext = @base;
        }

        public override Context ApplicationContext
        {
            get { return baseContext != null ? baseContext.ApplicationContext : Device.Application; }
        }

        protected virtual void AttachBaseContext(Context @base)
        {
            // Replaces any earlier base here, where Android throws when a base context is already
            // set.
            baseContext = @base;
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x4000000,
        ClearTask = 0x8000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private readonly Bundle extras = new Bundle();
        private readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ActivityFlags Flags { get; private set; }

        /// <summary>The class the intent names; null for an intent meant for another app.</summary>
        public Type ComponentType { get; private set; }

        public Bundle Extras
        {
            get { return extras.IsEmpty ? null : extras; }
        }

        internal Intent SetComponent(Type type)
        {
            ComponentType = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public bool HasCategory(string category)
        {
            return categories.Contains(category);
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            extras.Put(name, value);
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            this.extras.PutAll(extras);
            return this;
        }

        public bool HasExtra(string name)
        {
            return extras.ContainsKey(name);
        }

        public string GetStringExtra(string name)
        {
            return extras.GetString(name);
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return extras.Get(name) is bool ? (bool)extras.Get(name) : defaultValue;
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Actions = new List<string> { action };
        }

        internal List<string> Actions { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum LaunchMode
    {
        SingleTask = 2
    }

    public enum Permission
    {
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Signatures = 64
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The stand-in app is unsigned: it has no signatures.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The package name and flags are ignored here; Android throws NameNotFoundException
            // for an unknown package.
            return new PackageInfo();
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public IList<Signature> Signatures { get; } = new List<Signature>();
    }

    public class Signature : Java.Lang.Object
    {
        public byte[] ToByteArray()
        {
            return new byte[0];
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics
        {
            get { return new Android.Util.DisplayMetrics(); }
        }

        public string GetString(int id)
        {
            return Device.Resources.GetString(id);
        }

        public int GetInteger(int id)
        {
            return Device.Resources.GetInteger(id);
        }

        public Android.Graphics.Color GetColor(int id)
        {
            return Android.Graphics.Color.ParseColor(Device.Resources.GetString(id));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>The app's Assets folder; a missing file fails as on a phone.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal string PathOf(string name)
        {
            var path = Path.Combine(Device.AppFolder, "Assets", name);
            if (!File.Exists(path))
            {
                throw new Java.Lang.RuntimeException("Font asset not found " + name);
            }
            return path;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool IsEmpty
        {
            get { return values.Count == 0; }
        }

        internal bool ContainsKey(string key)
        {
            return values.ContainsKey(key);
        }

        internal void Put(string key, object value)
        {
            values[key] = value;
        }

        internal object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        internal void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public override string ToString()
        {
            return "Bundle[" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "]";
        }
    }

    public enum BuildVersionCodes
    {
        LollipopMr1 = 22,
        M = 23,
        NMr1 = 25
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt
            {
                get { return (BuildVersionCodes)Device.SdkInt; }
            }
        }
    }
}

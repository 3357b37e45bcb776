// Plain stand-ins of the SDKs the app calls, for the device stand-in: Google Play services (GCM,
// InstanceID, availability), Firebase Analytics, Branch, the Facebook SDK (no signed-in user; the
// share dialog records what it is given), AndroidHUD, Calligraphy, Gcm.Client and AlertCenter.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using DeviceStandIn;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            // Unlike Google Play services, which can report the device's services as missing, out
            // of date or disabled, this stub returns Success for any context.
            return ConnectionResult.Success;
        }
    }
}

namespace Android.Gms.Iid
{
    /// <summary>Hands out the device's registration token.</summary>
    public class InstanceID : Java.Lang.Object
    {
        internal static string IssuedToken;

        public static InstanceID GetInstance(Context context)
        {
            return new InstanceID();
        }

        public string GetToken(string authorizedEntity, string scope, Bundle extras)
        {
            // The real GetToken blocks on a network call and must not run on the main thread; this
            // stub returns Device.GcmToken at once and keeps it for GcmClient.GetRegistrationId.
            IssuedToken = Device.GcmToken;
            return IssuedToken;
        }
    }
}

namespace Android.Gms.Gcm
{
    public static class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }

    public class GcmPubSub : Java.Lang.Object
    {
        public static GcmPubSub GetInstance(Context context)
        {
            return new GcmPubSub();
        }

        public void Subscribe(string registrationToken, string topic, Bundle extras)
        {
            // The real Subscribe registers the topic with the messaging server; this stub only
            // writes a log line.
            Android.Util.Log.Info("GcmPubSub", "subscribed to " + topic);
        }
    }
}

namespace Gcm.Client
{
    public static class GcmClient
    {
        /// <summary>The token the device issued, empty before registration.</summary>
        public static string GetRegistrationId(Context context)
        {
            return Android.Gms.Iid.InstanceID.IssuedToken ?? string.Empty;
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        public static FirebaseAnalytics GetInstance(Context context)
        {
            return new FirebaseAnalytics();
        }

        /// <summary>
        /// The flag is ignored here, so LogEvent keeps logging after collection is turned off,
        /// unlike Firebase.
        /// </summary>
        public void SetAnalyticsCollectionEnabled(bool enabled)
        {
        }

        public void LogEvent(string name, Bundle parameters)
        {
            Android.Util.Log.Info("FirebaseAnalytics", name + " " + parameters);
        }
    }
}

namespace BranchXamarinSDK
{
    public class BranchError : Java.Lang.Object
    {
    }

    public interface IBranchSessionInterface
    {
        void InitSessionComplete(Dictionary<string, object> data);
        void SessionRequestError(BranchError error);
    }

    public static class BranchAndroid
    {
        public static void Init(Context context, string branchKey, IBranchSessionInterface callback)
        {
        }
    }

    /// <summary>A session hands the link that opened the activity (its intent data) as ~referring_link.</summary>
    public class Branch : Java.Lang.Object
    {
        private static readonly Branch instance = new Branch();
        private Dictionary<string, object> last = new Dictionary<string, object>();

        public static Branch GetInstance()
        {
            return instance;
        }

        public void InitSession(IBranchSessionInterface callback)
        {
            var data = new Dictionary<string, object>();
            var activity = callback as Activity;
            if (activity != null && activity.Intent != null && activity.Intent.Data != null)
            {
                data["~referring_link"] = activity.Intent.Data.ToString();
            }
            last = data;
            Device.Post(() => callback.InitSessionComplete(data));
        }

        public Dictionary<string, object> GetFirstReferringParams()
        {
            return last;
        }

        public Dictionary<string, object> GetLastReferringParams()
        {
            return last;
        }
    }
}

namespace AndroidHUD
{
    public enum MaskType
    {
        Black = 3
    }

    /// <summary>The progress overlay: records that it shows and that it is dismissed.</summary>
    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public Dialog CurrentDialog { get; private set; }

        public void Show(Context context, string status, int progress, MaskType maskType, TimeSpan? timeout, Action clickCallback, bool centered)
        {
            CurrentDialog = new Dialog { IsShowing = true };
            Device.Record("progress shown");
        }

        public void Dismiss(Context context)
        {
            if (CurrentDialog != null)
            {
                CurrentDialog.Dismiss();
                Device.Record("progress dismissed");
            }
        }
    }
}

namespace Calligraphy
{
    public class CalligraphyContextWrapper : ContextWrapper
    {
        public CalligraphyContextWrapper(Context @base) : base(@base)
        {
        }
    }
}

namespace Xamarin.Controls
{
    /// <summary>The in-app banner: records each message; the shell can tap the last one.</summary>
    public class AlertCenter
    {
        public static AlertCenter Default { get; } = new AlertCenter();

        public TimeSpan TimeToClose { get; set; }
        public Android.Graphics.Color BackgroundColor { get; set; }
        public Action LastTapAction { get; private set; }

        public void PostMessage(string title, string message, int iconResId, Action onTap)
        {
            LastTapAction = onTap;
            Device.Record("banner: " + title + " - " + message);
        }
    }
}

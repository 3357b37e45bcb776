// Plain stand-in of Android.Graphics, Android.Util, Android.Net, Android.Provider, Android.Telephony,
// Android.Manifest and Android.Resource for the device stand-in: values only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using DeviceStandIn;

namespace Android
{
    /// <summary>
    /// Android platform values are reduced to plain data: colors keep one ARGB int, dp becomes px
    /// through a fixed density, log lines go to a shared list, and network state and device ids
    /// come from Device.
    /// </summary>
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }

    /// <summary>The framework's own resource ids.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        private Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Transparent { get { return new Color(0); } }
        public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
        public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }
        public static Color Gray { get { return new Color(unchecked((int)0xFF888888)); } }
        public static Color Green { get { return new Color(unchecked((int)0xFF00FF00)); } }

        /// <summary>Reads #RRGGBB or #AARRGGBB; anything else fails as on a phone.</summary>
        public static Color ParseColor(string colorString)
        {
            // Named colors such as red or blue, which Android's ParseColor accepts, throw here.
            if (colorString == null || !colorString.StartsWith("#") || (colorString.Length != 7 && colorString.Length != 9))
            {
                throw new ArgumentException("Unknown color: " + colorString);
            }
            uint value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber);
            return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
        }

        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue);
        }

        public override string ToString()
        {
            return "#" + (argb & 0xFFFFFF).ToString("X6");
        }
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            Multiply = 13
        }
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            return new Typeface(mgr.PathOf(path));
        }
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public class Rect : Java.Lang.Object
    {
        private readonly int left, right;

        internal Rect(int left, int right)
        {
            this.left = left;
            this.right = right;
        }

        public int Width()
        {
            return right - left;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The app's images are blank placeholders: each stands for an icon of 48 px (48 dp at density 1).</summary>
        internal const int IntrinsicSize = 48;

        public Rect Bounds { get; private set; } = new Rect(0, 0);

        internal void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds = new Rect(left, right);
        }

        public Color? ColorFilter { get; private set; }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            ColorFilter = color;
        }

        public void ClearColorFilter()
        {
            ColorFilter = null;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at 1, so dp equals px here, unlike a phone, which reports its own screen's
        /// density.
        /// </summary>
        public float Density { get; } = 1f;
    }

    public enum ComplexUnitType
    {
        Dip = 1
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
        }
    }

    /// <summary>The device log: kept in memory, as logcat keeps it out of the user's sight.</summary>
    public static class Log
    {
        public static readonly List<string> Lines = new List<string>();

        private static int Write(string level, string tag, string msg)
        {
            lock (Lines) { Lines.Add(level + "/" + tag + ": " + msg); }
            return 0;
        }

        public static int Info(string tag, string msg) { return Write("I", tag, msg); }
        public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
        public static int Error(string tag, string msg) { return Write("E", tag, msg); }
    }

    [Flags]
    public enum Base64Flags
    {
        Default = 0
    }

    public static class Base64
    {
        public static string EncodeToString(byte[] input, Base64Flags flags)
        {
            // Adds the trailing newline as Android's Default flag does, but does not break the
            // output every 76 characters as Android does for longer input.
            return Convert.ToBase64String(input) + "\n";
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    /// <summary>The network is what the device's switch says.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        public NetworkInfo ActiveNetworkInfo
        {
            get { return Device.NetworkConnected ? new NetworkInfo { IsConnected = true } : null; }
        }
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                return name == AndroidId ? Device.DeviceId : null;
            }
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId
        {
            get { return Device.DeviceId; }
        }

        public string GetMeid(int slotIndex)
        {
            return Device.DeviceId;
        }
    }
}

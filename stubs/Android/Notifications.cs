// Plain stand-in of the phone's push and notification parts for the device stand-in: the GCM listener
// service that gets each push, posted notifications (NotificationCompat, NotificationManagerCompat)
// and the pending intents their taps send.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using DeviceStandIn;

namespace Android.Gms.Gcm
{
    /// <summary>The app's listener for the pushes GCM delivers; the device calls it on a worker thread.</summary>
    public abstract class GcmListenerService : Android.App.Service
    {
        public abstract void OnMessageReceived(string from, Bundle data);
    }
}

namespace Android.App
{
    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        internal PendingIntent ContentIntent { get; set; }
        internal bool AutoCancel { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x8000000
    }

    /// <summary>An intent to send later for the app; a broadcast one goes to the receiver class it names.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        private Intent intent;

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent { intent = intent };
        }

        internal void Send()
        {
            var receiver = (BroadcastReceiver)Activator.CreateInstance(intent.ComponentType, true);
            receiver.OnReceive(Device.Application, intent);
        }
    }
}

namespace Android.Support.V4.App
{
    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Android.App.Notification notification = new Android.App.Notification();

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(Android.App.PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Android.App.Notification Build()
            {
                return notification;
            }
        }
    }

    /// <summary>Posts notifications to the device's shade, one per id.</summary>
    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        public void Notify(int id, Android.App.Notification notification)
        {
            Device.PostNotification(notification);
        }
    }
}

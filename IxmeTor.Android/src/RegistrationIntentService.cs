/*
 * Fetches a GCM registration token on the IntentService worker thread, announces it through a
 * static event, then subscribes the token to the global topic. Any failure is reported through the
 * same event with a null token.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using Android.Util;
using Android.Gms.Gcm;
using Android.Gms.Iid;

namespace IxmeTor.Android
{
    [Service(Exported = false)]
    class RegistrationIntentService : IntentService
    {
        /// <summary>
        /// Static, so token fetches from every instance of this service run one at a time.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Handlers receive GcmEventArgs whose RegisterationId holds the token, or null on failure.
        /// </summary>
        public static event EventHandler RegisteredEventHandler;

        public RegistrationIntentService() : base("RegistrationIntentService") { }

        [System.Obsolete]
        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                lock (locker)
                {
                    InstanceID instanceID = InstanceID.GetInstance(this);
                    string token = instanceID.GetToken(Constants.GCM_SENDER_ID,
                                                    GoogleCloudMessaging.InstanceIdScope,
                                                    null);

                    Log.Info("RegistrationIntentService", "GCM Registration Token: " + token);

                    // Listeners are told before subscribing, so if Subscribe throws they first get
                    // the token and then a null.
                    SendRegistrationToAppServer(token);

                    //做订阅
                    Subscribe(token);
                }
            }
            catch (Exception)
            {
                // A null token tells subscribers that registration failed.
                SendRegistrationToAppServer(null);
                Log.Debug("RegistrationIntentService", "Failed to get a registration token");
                return;
            }

        }

        void SendRegistrationToAppServer(string token)
        {
            var e = new GcmEventArgs();
            e.RegisterationId = token;
            RegisteredEventHandler?.Invoke(this, e);
        }

        [System.Obsolete]
        void Subscribe(string token)
        {
            var pubSub = GcmPubSub.GetInstance(this);
            pubSub.Subscribe(token, "/topics/global", null);
        }
    }
}

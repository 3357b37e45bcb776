/*
 * Answers the shared code's device questions: the push registration ID from the GCM client, a
 * device identifier chosen by Android version, and the OS constant.
 */
using Android.Provider;
using Android.Content;
using Android.OS;
using Android.Telephony;
using IxmeTor.Core;
using Android.App;

namespace IxmeTor.Android
{
    public class DeviceService : IDeviceService
    {
        private Context context;

        public DeviceService(Context context)
        {
            this.context = context;
        }

        public string GetDeviceToken()
        {
            return Gcm.Client.GcmClient.GetRegistrationId(this.context);
        }

        /// <summary>
        /// The old token is ignored, so both overloads return the current registration ID.
        /// </summary>
        public string GetDeviceToken(string oldDeviceToken)
        {
            return Gcm.Client.GcmClient.GetRegistrationId(this.context);
        }

        public string GetMobileDeviceId()
        {
            string deviceId = null;
            // API 23 and up use the secure Android ID. API 22 and below read
            // TelephonyManager.DeviceId, which needs read-phone-state.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                deviceId = global::Android.Provider.Settings.Secure.GetString(Application.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
            }
            else if (Build.VERSION.SdkInt <= BuildVersionCodes.LollipopMr1)
            {
                TelephonyManager telephonyManager = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                deviceId = telephonyManager.DeviceId;
            }
            else
            {
                TelephonyManager telephonyManager = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                deviceId = telephonyManager.GetMeid(0);
            }
            return deviceId;
        }

        public string GetDeviceOS() 
        {
            return Constants.DEVICE_OS;       
        }
    }          
}

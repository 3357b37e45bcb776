// Plain stand-in of the Facebook SDK for the device stand-in: no user is signed in, publishing
// permissions are never granted, and the share dialog records the link content it is shown and ends
// as Facebook's dialog does, with the result Ok to its activity.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using DeviceStandIn;

namespace Xamarin.Facebook
{
    /// <summary>
    /// Builders fill one ShareLinkContent that Show casts, adds to the static Shared list and
    /// answers through Device with a posted activity result.
    /// </summary>
    public static class FacebookSdk
    {
        public static void SdkInitialize(Context context)
        {
        }
    }

    public interface ICallbackManager
    {
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create()
        {
            return new CallbackManager();
        }

        private class CallbackManager : Java.Lang.Object, ICallbackManager
        {
        }
    }

    public interface IFacebookCallback
    {
        void OnSuccess(Java.Lang.Object result);
        void OnCancel();
        void OnError(FacebookException error);
    }

    public class FacebookException : Exception
    {
        public FacebookException(string message) : base(message)
        {
        }
    }

    public class FacebookAuthorizationException : FacebookException
    {
        public FacebookAuthorizationException(string message) : base(message)
        {
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        /// <summary>Nobody is signed in on the device.</summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public ICollection<string> Permissions { get; } = new List<string>();
    }

    public class Profile : Java.Lang.Object
    {
    }

    public abstract class ProfileTracker : Java.Lang.Object
    {
        protected abstract void OnCurrentProfileChanged(Profile oldProfile, Profile currentProfile);

        public void StopTracking()
        {
        }
    }
}

namespace Xamarin.Facebook.AppEvents
{
    public static class AppEventsLogger
    {
        public static void ActivateApp(Context context)
        {
        }

        public static void DeactivateApp(Context context)
        {
        }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
    }

    public class LoginManager : Java.Lang.Object
    {
        public static LoginManager Instance { get; } = new LoginManager();

        /// <summary>
        /// The callback is dropped here, so no OnSuccess, OnCancel or OnError ever reaches it,
        /// unlike the SDK, where the registered callback receives the login result.
        /// </summary>
        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
        }

        /// <summary>Nobody signs in on the stand-in: the login is cancelled.</summary>
        public void LogInWithPublishPermissions(Activity activity, IEnumerable<string> permissions)
        {
            Device.Record("facebook login asked: cancelled");
        }
    }
}

namespace Xamarin.Facebook.Share
{
    public class SharerResult : Java.Lang.Object
    {
        public string PostId { get; set; }
    }
}

namespace Xamarin.Facebook.Share.Model
{
    public class ShareLinkContent : Java.Lang.Object
    {
        public string ContentTitle { get; private set; }
        public string ContentDescription { get; private set; }
        public Android.Net.Uri ContentUrl { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly ShareLinkContent content = new ShareLinkContent();

            public Builder SetContentTitle(string title)
            {
                content.ContentTitle = title;
                return this;
            }

            public Builder SetContentDescription(string description)
            {
                content.ContentDescription = description;
                return this;
            }

            public Java.Lang.Object SetContentUrl(Android.Net.Uri url)
            {
                content.ContentUrl = url;
                return this;
            }

            public ShareLinkContent Build()
            {
                return content;
            }
        }
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    /// <summary>Records what it is asked to share, and then, as Facebook's dialog ends, hands its activity the result Ok.</summary>
    public class ShareDialog : Java.Lang.Object
    {
        public static readonly List<Model.ShareLinkContent> Shared = new List<Model.ShareLinkContent>();
        private readonly Activity activity;

        public ShareDialog(Activity activity)
        {
            this.activity = activity;
        }

        public static bool CanShow(Java.Lang.Class contentType)
        {
            // Always true here, while the SDK's CanShow answers whether the dialog can be shown
            // for that content type on the device.
            return true;
        }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
        }

        public void Show(Java.Lang.Object content)
        {
            var link = (Model.ShareLinkContent)content;
            Shared.Add(link);
            Device.Record("facebook share: " + link.ContentTitle + " | " + link.ContentDescription + " | " + link.ContentUrl);
            Device.Post(() => activity.PerformActivityResult(0, Result.Ok, null));
        }
    }
}

/*
 * A portrait-only activity that shares one link on Facebook from intent extras and then finishes.
 * OnCreate starts the SDK and registers login and share callbacks on one callback manager. It then
 * restores any saved pending action and asks PerformPublish for a status-update post. The
 * pendingAction field carries that request across a publish-permission login. PerformPublish sets
 * it, and HandlePendingAction clears it and runs PostStatusUpdate, either at once or from the
 * login-success or profile-change callbacks. OnActivityResult returns an OK result to the caller
 * when the share succeeded and always finishes.
 */
using System;
using System.Linq;
using System.Text;
using Xamarin.Facebook;
using Xamarin.Facebook.Share.Widget;
using Xamarin.Facebook.Share.Model;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Java.Security;
using Android.Content.PM;
using Android.Util;
using Android.Net;
using IxmeTor.Core;
using Android.Content.Res;
using Android.Runtime;

namespace IxmeTor.Android
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait)]
	public class ShareOnFacebookActivity : global::Android.Support.V4.App.FragmentActivity
	{
		public const string ShareFacebookTitleKey = "share_title";

		public const string ShareFacebookDescriptionKey = "share_description";

		public const string ShareFacebookContentUrlKey = "share_content_url";

		// A flag to indicate whether the user has Facebook app installed on his/her device
		public const string ShareFacebookHaveFacebookAppKey = "haveFacebookApp";

		/// <summary>
		/// Stays true unless the caller passes the haveFacebookApp extra as false, and decides
		/// whether OnActivityResult shows a success toast.
		/// </summary>
		private bool haveFacebookApp = true;

		// String key to store pending action in savedInstanceState Bundle
		private const string PENDING_ACTION_BUNDLE_KEY = "com.facebook.ixmetor:PendingAction";

		// We use this pending action enum to kick off actions which need a write permission
		private enum PendingAction
		{
			NONE,
			POST_STATUS_UPDATE
		}

		private PendingAction pendingAction = PendingAction.NONE;
		/// <summary>
		/// When false, PostStatusUpdate builds the content but shows nothing, and PerformPublish
		/// does nothing if there is also no access token.
		/// </summary>
		private bool canPresentShareDialog;

		// A convenient array for all permissions we need for this test
		private static readonly string[] PERMISSIONS = new string[] { "publish_actions" };

		//Facebook enities
		private ICallbackManager callbackManager;
		private ProfileTracker profileTracker;
		private ShareDialog shareDialog;
		private FacebookCallback<Xamarin.Facebook.Share.SharerResult> shareCallback;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			Xamarin.Facebook.FacebookSdk.SdkInitialize(this.ApplicationContext);

			GenerateKeyHashForFacebookSDK();

			// Init callback manager  
			callbackManager = Xamarin.Facebook.CallbackManagerFactory.Create();

			// A login success runs the pending action. A cancel, or an authorization error while
			// an action is pending, shows a permission alert and drops the action.
			var loginCallback = new FacebookCallback<Xamarin.Facebook.Login.LoginResult>
			{
				HandleSuccess = loginResult =>
				{
					HandlePendingAction();
				},
				HandleCancel = () =>
				{
					if (pendingAction != PendingAction.NONE)
					{
						ShowAlert(GetString(Resource.String.cancelled), GetString(Resource.String.permission_not_granted));
						pendingAction = PendingAction.NONE;
					}
				},
				HandleError = loginError =>
				{
					if (pendingAction != PendingAction.NONE && loginError is FacebookAuthorizationException)
					{
						ShowAlert(GetString(Resource.String.cancelled), GetString(Resource.String.permission_not_granted));
						pendingAction = PendingAction.NONE;
					}
				}
			};

			Xamarin.Facebook.Login.LoginManager.Instance.RegisterCallback(callbackManager, loginCallback);

			// A successful share shows an alert only when a post id comes back; cancels are only
			// logged, and errors show the exception message.
			shareCallback = new FacebookCallback<Xamarin.Facebook.Share.SharerResult>
			{
				HandleSuccess = shareResult =>
				{
					System.Console.WriteLine("HelloFacebook: Success!");
					if (shareResult.PostId != null)
					{
						string title = GetString(Resource.String.success);
						string id = shareResult.PostId;
						string alertMessage = GetString(Resource.String.successfully_posted_post, id);
						ShowAlert(title, alertMessage);
					}
				},
				HandleCancel = () =>
				{
					System.Console.WriteLine("HelloFacebook: Canceled");
				},
				HandleError = shareError =>
				{
					System.Console.WriteLine("HelloFacebook: Error: {0}", shareError);
					var title = IxmeTor.Localization.Strings.AlertDialog_Title_Error;
					var alertMessage = shareError.Message;
					ShowAlert(title, alertMessage);
				}
			};
			shareDialog = new ShareDialog(this);
			shareDialog.RegisterCallback(callbackManager, shareCallback);

			// The saved value must be a PendingAction member name, as written by
			// OnSaveInstanceState, or Enum.Parse throws.
			if (savedInstanceState != null)
			{
				String name = savedInstanceState.GetString(PENDING_ACTION_BUNDLE_KEY);
				pendingAction = (PendingAction)Enum.Parse(typeof(PendingAction), name);
			}

			profileTracker = new CustomProfileTracker
			{
				HandleCurrentProfileChanged = (oldProfile, currentProfile) =>
				{
					HandlePendingAction();
				}
			};

			canPresentShareDialog = Xamarin.Facebook.Share.Widget.ShareDialog.CanShow(Java.Lang.Class.FromType(typeof(ShareLinkContent)));

			// Every creation, including one after recreation, starts a share attempt. Sharing
			// without a token is allowed only when the share dialog can show link content.
			PerformPublish(PendingAction.POST_STATUS_UPDATE, canPresentShareDialog);
		}

		private void ShowAlert(string title, string msg, string buttonText = null)
		{
			new AlertDialog.Builder(this, AlertDialog.ThemeHoloLight)
				.SetTitle(title)
				.SetMessage(msg)
				.SetPositiveButton(buttonText, (s2, e2) => { })
				.Show();
		}

		protected override void OnResume()
		{
			base.OnResume();

			Xamarin.Facebook.AppEvents.AppEventsLogger.ActivateApp(this);
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			outState.PutString(PENDING_ACTION_BUNDLE_KEY, pendingAction.ToString());
		}

		/// <summary>
		/// Any result finishes the activity. Only Result.Ok adds a "result" extra of "OK" to the
		/// launching intent and hands it back, with a toast when the Facebook app was reported
		/// missing.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			if (resultCode == Result.Ok) 
			{
				var resultIntent = Intent;
				resultIntent.PutExtra("result", "OK");
				SetResult(Result.Ok, resultIntent);

				if (!haveFacebookApp)
				{
					Toast.MakeText(ApplicationContext, IxmeTor.Localization.Strings.AlertDialog_Share_Success_Text, ToastLength.Short).Show();
				}
			}

			Finish();
		}

		protected override void OnPause()
		{
			base.OnPause();
			Xamarin.Facebook.AppEvents.AppEventsLogger.DeactivateApp(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			profileTracker.StopTracking();

			Finish();
		}

		private void HandlePendingAction()
		{
			// Clearing the field before acting means one request runs at most once, even if the
			// login and profile callbacks both fire.
			var previouslyPendingAction = pendingAction;
			// These actions may re-set pendingAction if they are still pending,
			// but we assume they will succeed.
			pendingAction = PendingAction.NONE;

			if (previouslyPendingAction == PendingAction.POST_STATUS_UPDATE)
			{
				PostStatusUpdate();
			}
		}

		private void PostStatusUpdate()
		{
			var title = string.Empty;
			var description = string.Empty;
			var url = string.Empty;

			// A missing extra leaves its value empty, and any empty value among title, description
			// and URL skips the share.
			if (Intent.HasExtra(ShareFacebookTitleKey))
			{
				title = Intent.GetStringExtra(ShareFacebookTitleKey);
			}

			if (Intent.HasExtra(ShareFacebookDescriptionKey))
			{
				description = Intent.GetStringExtra(ShareFacebookDescriptionKey);
			}

			if (Intent.HasExtra(ShareFacebookContentUrlKey))
			{
				url = Intent.GetStringExtra(ShareFacebookContentUrlKey);
				// Finish only schedules the close, so the method keeps running and the empty URL
				// then skips the share below.
				if (string.IsNullOrEmpty(url))
				{
					//User has passed empty url. Hence we need to close this acticty.
					Finish();
				}
			}

			if (Intent.HasExtra(ShareFacebookHaveFacebookAppKey))
			{
				haveFacebookApp = Intent.GetBooleanExtra(ShareFacebookHaveFacebookAppKey, true);
			}

			if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(description) && !string.IsNullOrEmpty(url))
			{
				// JavaCast re-types the builder returned by the chained setters as
				// ShareLinkContent.Builder before Build is called.
				var linkContent = new ShareLinkContent.Builder()
									  .SetContentTitle(title)
									  .SetContentDescription(description)
									  .SetContentUrl(global::Android.Net.Uri.Parse(url))
									  .JavaCast<ShareLinkContent.Builder>()
									  .Build();

				if (canPresentShareDialog)
				{
					shareDialog.Show(linkContent);
				}
			}
		}

		private bool HasPublishPermission()
		{
			Xamarin.Facebook.AccessToken accessToken = Xamarin.Facebook.AccessToken.CurrentAccessToken;
			// True only when there is a current token whose granted permissions include
			// publish_actions.
			return accessToken != null && accessToken.Permissions.Contains("publish_actions");
		}

		/// <summary>
		/// With a token, this stores the action and runs it now if publishing is already granted.
		/// Otherwise it starts a publish-permission login, whose success callback runs the action.
		/// Without a token, the action runs only when allowNoToken is true.
		/// </summary>
		private void PerformPublish(PendingAction action, bool allowNoToken)
		{
			if (Xamarin.Facebook.AccessToken.CurrentAccessToken != null)
			{
				pendingAction = action;
				if (HasPublishPermission())
				{
					// We can do the action right away.
					HandlePendingAction();
					return;
				}

				// We need to get new permissions, then complete the action when we get called back.
				Xamarin.Facebook.Login.LoginManager.Instance.LogInWithPublishPermissions(this, PERMISSIONS);

				return;
			}

			if (allowNoToken)
			{
				pendingAction = action;
				HandlePendingAction();
			}
		}

		/// <summary>
		/// This Function Generates the KeyHash specific to the device and PackageName
		/// Register the Value in FacebookDeveloper Key HashArea 
		/// For More Help visit: http://www.scriptscoop.com/t/6fb47e160d9f/android-project-facebook-api-productkeyhash.html
		/// </summary>
		private void GenerateKeyHashForFacebookSDK()
		{
			// Any exception is written to the console and ignored, so OnCreate carries on.
			try
			{
				PackageInfo info = PackageManager.GetPackageInfo(PackageName, PackageInfoFlags.Signatures);
				foreach (global::Android.Content.PM.Signature signature in info.Signatures)
				{
					MessageDigest md = MessageDigest.GetInstance("SHA");
					md.Update(signature.ToByteArray());
					Console.WriteLine("KeyHash:" + Base64.EncodeToString(md.Digest(), Base64Flags.Default));
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
	}

	/// <summary>
	/// Adapts optional C# delegates to the SDK callback interface. A handler that is not set is
	/// skipped, and a success result is re-typed to TResult with JavaCast.
	/// </summary>
	class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object
	{
		public Action HandleCancel { get; set; }
		public Action<FacebookException> HandleError { get; set; }
		public Action<TResult> HandleSuccess { get; set; }

		public void OnSuccess(Java.Lang.Object result)
		{
			if (HandleSuccess != null)
			{
				HandleSuccess(result.JavaCast<TResult>());
			}
		}

		public void OnCancel()
		{
			if (HandleCancel != null)
			{
				HandleCancel();
			}
		}

		public void OnError(FacebookException error)
		{
			if (HandleError != null)
			{
				HandleError(error);
			}
		}
	}

	/// <summary>
	/// Forwards profile changes to an optional delegate, which the activity uses to run its pending
	/// action.
	/// </summary>
	class CustomProfileTracker : ProfileTracker
	{
		public delegate void CurrentProfileChangedDelegate(Xamarin.Facebook.Profile oldProfile, Xamarin.Facebook.Profile currentProfile);
		public CurrentProfileChangedDelegate HandleCurrentProfileChanged { get; set; }

		protected override void OnCurrentProfileChanged(Xamarin.Facebook.Profile oldProfile, Xamarin.Facebook.Profile currentProfile)
		{
			if (HandleCurrentProfileChanged != null)
			{
				HandleCurrentProfileChanged(oldProfile, currentProfile);
			}
		}
	}
}

/*
 * A full-screen dialog fragment that loads a payment page into a WebView and reports the outcome
 * to its hosting activity. NewInstance attaches the caller's bundle, and OnCreateView reads the
 * page URL from it under EPayUrlKey. The page reports back through a script bridge registered as
 * "Android", whose FinishPayment call leads to CloseWebViewDialog, which notifies the activity and
 * dismisses the dialog. A nested WebViewClient keeps navigation inside the WebView, drives the
 * progress bar while pages load and cancels loads that hit an SSL error.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Java.Interop;

namespace IxmeTor.Android
{
	public class EPayWebViewDialog : BaseDialog
	{
		/// <summary>
		/// The hosting activity must implement this, because CloseWebViewDialog casts Activity to
		/// it to report whether the payment succeeded.
		/// </summary>
		public interface DialogListener { void onFinishDialog(bool isSuccess); }

		private class CustomWebViewClient : WebViewClient
		{
			ProgressBar progressBar;

			public CustomWebViewClient(ProgressBar progressBar)
			{
				this.progressBar = progressBar;
			}

			public override void OnReceivedSslError(WebView view, SslErrorHandler handler, global::Android.Net.Http.SslError error)
			{
				handler.Cancel();
			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				if (!url.Contains("mobilepaypos://"))
				{
					view.LoadUrl(url);
				}
				return true;
			}

			public override void OnPageFinished(WebView view, string url)
			{
				if (!url.Contains("mobilepaypos://"))
				{
					base.OnPageFinished(view, url);
				}
				progressBar.Visibility = ViewStates.Gone;
				progressBar.Progress = 100;
			}

			public override void OnPageStarted(WebView view, string url, global::Android.Graphics.Bitmap favicon)
			{
				if (!url.Contains("mobilepaypos://"))
				{
					base.OnPageStarted(view, url, favicon);
				}
				progressBar.Visibility = ViewStates.Visible;
				progressBar.Progress = 0;
			}
		}

		private class CustomWebChromeClient : WebChromeClient
		{
			public override bool OnJsAlert(WebView view, string url, string message, JsResult result)
			{
				return base.OnJsAlert(view, url, message, result);
			}
		}

		public const string EPayUrlKey = "epay_url";

		private WebView mWebView;
		private ProgressBar mProgressBar;

		/// <summary>
		/// The bundle should carry the page URL under EPayUrlKey, and the NoTitle style drops the
		/// dialog's title bar.
		/// </summary>
		public static EPayWebViewDialog NewInstance(Bundle bundle)
		{
			EPayWebViewDialog dialogFragment = new EPayWebViewDialog
			{
				Arguments = bundle
			};
			dialogFragment.SetStyle(DialogFragmentStyle.NoTitle, 0);
			return dialogFragment;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override void OnStart()
		{
			base.OnStart();
			var dialog = Dialog;

			if (dialog != null)
			{
				// The window fills the screen with a transparent background, and the user cannot
				// cancel it with back or an outside touch, so it closes through
				// CloseWebViewDialog.
				var width = ViewGroup.LayoutParams.MatchParent;
				var height = ViewGroup.LayoutParams.MatchParent;
				dialog.Window.SetLayout(width, height);
				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
				dialog.SetCancelable(false);
			}
		}

		public override void OnStop()
		{
			base.OnStop();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.web_view_layout, container, false);

			mProgressBar = view.FindViewById<ProgressBar>(Resource.Id.ProgressBar1);

			mWebView = view.FindViewById<WebView>(Resource.Id.webView);
			// The payment page needs JavaScript to call the "Android" bridge registered below.
			mWebView.Settings.JavaScriptEnabled = true;
			mWebView.Settings.DomStorageEnabled = true;
			mWebView.SetVerticalScrollbarOverlay(false);
			mWebView.VerticalScrollBarEnabled = false;
			mWebView.Settings.BuiltInZoomControls = false;
			mWebView.Settings.DisplayZoomControls = false;
			mWebView.Settings.UseWideViewPort = true;

			mWebView.SetWebViewClient(new CustomWebViewClient(mProgressBar));
			mWebView.AddJavascriptInterface(new MyJavaScriptInterface(this, context), "Android");

			// If the bundle is empty, the empty string is loaded instead. Arguments must not be
			// null here, so the dialog should be built by NewInstance with a real bundle.
			var url = string.Empty;
			if (!Arguments.IsEmpty)
			{
				url = Arguments.GetString(EPayUrlKey);
			}

			mWebView.LoadUrl(url);

			return view;
		}

		/// <summary>
		/// The page's script bridge calls in on a background thread, so the screen is told and the
		/// dialog closed on the UI thread.
		/// </summary>
		public void CloseWebViewDialog(bool isSuccess)
		{
			// The cast throws if the activity does not implement DialogListener.
			Activity.RunOnUiThread(() =>
			{
				((EPayWebViewDialog.DialogListener)Activity).onFinishDialog(isSuccess);
				Dismiss();
			});
		}

		private class MyJavaScriptInterface : Java.Lang.Object
		{
			EPayWebViewDialog ePayWebViewDialog;
			Context context;

			public MyJavaScriptInterface(EPayWebViewDialog ePayWebViewDialog, Context context)
			{
				this.context = context;
				this.ePayWebViewDialog = ePayWebViewDialog;
			}

			/// <summary>
			/// The interop layer uses this constructor to wrap an existing Java instance, and it
			/// leaves both fields null.
			/// </summary>
			public MyJavaScriptInterface(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			/// <summary>
			/// The page calls this as Android.FinishPayment(status, id). Only a case-insensitive
			/// "done" counts as success, so "DONE" succeeds while "wait", "fail" or null close as a
			/// failure. The second argument is not used.
			/// </summary>
			[Export("FinishPayment")]
			[JavascriptInterface]
			public void FinishPayment(string status, string signupEventId)
			{
				//Response from MobilePay
				//status - fail, done, wait 
				//done - payment successful
				//fail - payment not successful
				//wait - either payment will not be successful or we will get a status via backend API

				if (string.Equals(status, "done", StringComparison.OrdinalIgnoreCase))
				{
					ePayWebViewDialog.CloseWebViewDialog(true);
				}
				else
				{
					ePayWebViewDialog.CloseWebViewDialog(false);
				}
			}
		}
	}
}

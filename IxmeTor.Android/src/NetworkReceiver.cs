/*
 * On each broadcast it receives, checks the active network and shows or hides a lost-connection
 * alert over the activity the application reports as current. OnReceive stores the context and the
 * current activity in fields that the show and dismiss helpers then read. Both helpers do nothing
 * when there is no current activity or when it is AppInitializeActivity. A missing network, or one
 * that is not connected, shows a non-cancelable alert, and a connected network dismisses it.
 */
using Android.Content;
using Newtonsoft.Json;
using Android.Net;
using Android.App;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
	[BroadcastReceiver(Enabled = true)]
	public class NetworkReceiver : BroadcastReceiver
	{
		Context mContext;
		Activity currentActivity;
		AlertDialog alertDialog;

		public override void OnReceive(Context context, Intent intent)
		{
			mContext = context;

			ApplicationController app = (ApplicationController)context.ApplicationContext;
			currentActivity = app.GetCurrentActivity();

			ConnectivityManager connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
			NetworkInfo networkInfo = connectivityManager.ActiveNetworkInfo;
			if (networkInfo == null || !networkInfo.IsConnected)
			{
				ShowDialogMessageLostNetWorkConnection();
			}
			else
			{
				DismissDialogMessageLostNetWorkConnection();
			}
		}

		private void ShowDialogMessageLostNetWorkConnection()
		{
			if (currentActivity != null && !(currentActivity is IxmeTor.Android.AppInitializeActivity))
			{ 
				AlertDialog.Builder builder = new AlertDialog.Builder(currentActivity, AlertDialog.ThemeHoloLight);
				builder.SetCancelable(false);
				builder.SetMessage(Strings.Lost_Network_Connection);
				builder.SetPositiveButton(Strings.Button_Ok, (senderAlert, args) => { });
				builder.Create();
				currentActivity.RunOnUiThread(() =>
				{
					// The alert is kept in a field so a later broadcast on this same receiver can
					// dismiss it. Each loss shows a new dialog and overwrites the stored
					// reference.
					alertDialog = builder.Show();
				});
			}
		}

		private void DismissDialogMessageLostNetWorkConnection()
		{
			if (currentActivity != null && !(currentActivity is IxmeTor.Android.AppInitializeActivity))
			{
				currentActivity.RunOnUiThread(() =>
				{
					if (alertDialog != null && alertDialog.IsShowing)
					{
						alertDialog.Dismiss();
					}
				});
			}
		}
	}
}

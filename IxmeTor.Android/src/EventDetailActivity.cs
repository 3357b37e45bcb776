/*
 * Shows one event, loaded by the id and language in the launching intent. OnCreate builds the
 * toolbar and buttons, starts the view model's load, and passes the result to ShowEvent on the UI
 * thread. There a fault or a missing event becomes the missing-data message. The sign-up and share
 * actions both read the event that the view model holds, so they depend on that load having
 * finished. The sign-up screen receives the event as JSON under ActivityController.EventDetailKey.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;
using Newtonsoft.Json;

namespace IxmeTor.Android
{
    /// <summary>
    /// One event: its time, place, description and price, with its sign-up and its share.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventDetailActivity : BackNavigationActivity
    {
        private readonly EventDetailViewModel eventDetailViewModel;

        public EventDetailActivity()
        {
            eventDetailViewModel = Mvx.IocConstruct<EventDetailViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EventDetailLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.EventDetail_Title;

            var signupButton = FindViewById<Button>(Resource.Id.buttonSignup);
            signupButton.Text = Strings.EventDetail_Button_Signup;
            // Hidden until the load completes, so sign-up cannot open before there is an event to
            // pass on; ShowEvent shows it only when the event allows sign-up.
            signupButton.Visibility = ViewStates.Gone;
            signupButton.Click += (sender, e) => OpenSignup();

            var shareButton = FindViewById<Button>(Resource.Id.buttonShare);
            shareButton.Text = Strings.EventDetail_Button_Share;
            shareButton.Click += (sender, e) => Share();

            var eventId = Intent.GetStringExtra(ActivityController.EventIdKey);
            var language = Intent.GetStringExtra(ActivityController.LanguageKey);
            // The continuation is not bound to the UI thread, so the views are set inside
            // RunOnUiThread; a faulted load passes null instead of reading a half-filled result.
            eventDetailViewModel.LoadEventDetailAsync(eventId, language).ContinueWith(task =>
            {
                RunOnUiThread(() => ShowEvent(task.IsFaulted ? null : eventDetailViewModel.EventDetail));
            });
        }

        private void ShowEvent(VillageEventDetail eventDetail)
        {
            if (eventDetail == null)
            {
                ShowMessage(Strings.Global_Data_Missing_Text);
                return;
            }
            FindViewById<TextView>(Resource.Id.eventName).Text = eventDetail.Name;
            FindViewById<TextView>(Resource.Id.eventTime).Text = eventDetail.GetEventTimeText();
            FindViewById<TextView>(Resource.Id.eventAddress).Text = Strings.EventDetail_Label_Location + " " + eventDetail.Address;
            FindViewById<TextView>(Resource.Id.eventDescription).Text = eventDetail.Description;
            // Free events and events without a price show no price; otherwise the text is the
            // price for one person, because GetSignupPriceText is given 1.
            FindViewById<TextView>(Resource.Id.eventPrice).Text = eventDetail.IsFreeSignup || eventDetail.SignupPrice == null ? string.Empty : eventDetail.GetSignupPriceText(1);
            FindViewById<Button>(Resource.Id.buttonSignup).Visibility = eventDetail.IsAllowSignup ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The sign-up screen gets the event as shown here, so it needs no second request.
        /// </summary>
        private void OpenSignup()
        {
            var intent = new Intent(this, typeof(EventSignupActivity));
            // Serialized with Json.NET; EventSignupActivity reads it back from the same key as a
            // VillageEventDetail.
            intent.PutExtra(ActivityController.EventDetailKey, JsonConvert.SerializeObject(eventDetailViewModel.EventDetail));
            StartActivity(intent);
        }

        /// <summary>
        /// Shares the event's title and description with the app's download link.
        /// </summary>
        private void Share()
        {
            var eventDetail = eventDetailViewModel.EventDetail;
            // Before the load finishes there is nothing to share, so the tap does nothing.
            if (eventDetail == null)
            {
                return;
            }
            var intent = new Intent(this, typeof(ShareOnFacebookActivity));
            intent.PutExtra(ShareOnFacebookActivity.ShareFacebookTitleKey, eventDetail.Name);
            intent.PutExtra(ShareOnFacebookActivity.ShareFacebookDescriptionKey, eventDetail.Description);
            intent.PutExtra(ShareOnFacebookActivity.ShareFacebookContentUrlKey, eventDetailViewModel.DownloadAppLinkUrl);
            StartActivity(intent);
        }
    }
}

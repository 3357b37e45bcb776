/*
 * Shows the stored payment terms for event sign-ups in a single text view. The text is read once,
 * from a newly built view model, when the screen is created, so terms synced afterwards appear
 * only the next time the screen opens.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// The payment terms of event sign-ups, as stored from the server.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventSignupTermsAndConditionsActivity : BackNavigationActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.TermsLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.TermsAndConditions_Title;

            var termsViewModel = Mvx.IocConstruct<EventSignupTermsAndConditionsViewModel>();
            FindViewById<TextView>(Resource.Id.termsTextView).Text = termsViewModel.TermsAndConditionsText;
        }
    }
}

/*
 * Fills in a sign-up form for the event passed in as JSON and sends it through
 * EventSignupEntryViewModel. The view model owns validation and the total. The screen writes field
 * values into it, then redraws the error flags and the total from its PropertyChanged notices.
 * Only the number of people is pushed on every keystroke; the other fields are copied when the
 * form is sent. A send shows a progress overlay. The result leads to an error alert, the ePay
 * dialog, or a success alert that closes the screen, and the ePay dialog reports back through
 * onFinishDialog.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidHUD;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;
using Newtonsoft.Json;

namespace IxmeTor.Android
{
    /// <summary>
    /// Signs up for one event: each field shows its error flag, the total follows the number of
    /// people, and a paid sign-up goes on to the payment page.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventSignupActivity : BackNavigationActivity, EPayWebViewDialog.DialogListener
    {
        private readonly EventSignupEntryViewModel signupViewModel;
        private readonly ISettingService settingService;
        private EditText nameEditText;
        private EditText numberOfPeopleEditText;
        private EditText emailEditText;
        private EditText phoneNumberEditText;
        private CheckBox termsCheckBox;
        private TextView totalTextView;

        public EventSignupActivity()
        {
            signupViewModel = Mvx.IocConstruct<EventSignupEntryViewModel>();
            settingService = Mvx.GetSingleton<ISettingService>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EventSignupLayout);
            ShowToolbar(Constants.SHOW_TOOLBAR_ITEM.BACKBUTTON);
            ToolbarTitle.Text = Strings.EventSignupEntry_Title;

            // EventDetailActivity writes this extra from its loaded event; the view model needs it
            // before CheckIsFreeSigupEvent below chooses the button text.
            signupViewModel.EventDetail = JsonConvert.DeserializeObject<VillageEventDetail>(Intent.GetStringExtra(ActivityController.EventDetailKey));
            // Subscribed before any field is set, so the flags and total raised by the first value
            // are not missed.
            signupViewModel.PropertyChanged += HandleSignupPropertyChanged;
            // The terms screen reads the stored terms, so they are fetched while the form is filled.
            settingService.SyncSignupPaymentTermsAndConditionsWithServer();

            nameEditText = FindViewById<EditText>(Resource.Id.editName);
            numberOfPeopleEditText = FindViewById<EditText>(Resource.Id.editNumberOfPeople);
            emailEditText = FindViewById<EditText>(Resource.Id.editEmail);
            phoneNumberEditText = FindViewById<EditText>(Resource.Id.editPhoneNumber);
            termsCheckBox = FindViewById<CheckBox>(Resource.Id.checkTerms);
            totalTextView = FindViewById<TextView>(Resource.Id.totalTextView);

            termsCheckBox.Text = Strings.EventSignupEntry_Checkbok_TermsAndConditions;
            // Pushed on each change so the total can follow the number as it is typed.
            numberOfPeopleEditText.TextChanged += (sender, e) => signupViewModel.NumberOfPeopleToSignup = numberOfPeopleEditText.Text;

            var termsButton = FindViewById<Button>(Resource.Id.buttonTerms);
            termsButton.Text = Strings.TermsAndConditions_Title;
            termsButton.Click += (sender, e) => StartActivity(new Intent(this, typeof(EventSignupTermsAndConditionsActivity)));

            var sendButton = FindViewById<Button>(Resource.Id.buttonSendSignup);
            // Free events send the sign-up directly; the others are labelled Pay, since their
            // answer may carry a payment address.
            sendButton.Text = signupViewModel.CheckIsFreeSigupEvent() ? Strings.EventSignupEntry_Button_Signup : Strings.EventSignupEntry_Button_Pay;
            sendButton.Click += (sender, e) => SendSignup();

            // Set last, after the TextChanged handler and the PropertyChanged subscription exist,
            // so the starting value of one reaches the view model and the total it raises is
            // shown.
            numberOfPeopleEditText.Text = "1";
        }

        protected override void OnDestroy()
        {
            signupViewModel.PropertyChanged -= HandleSignupPropertyChanged;
            base.OnDestroy();
        }

        private void HandleSignupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notices may come from a background task, so each view change runs on the UI thread;
            // property names not listed here are ignored.
            RunOnUiThread(() =>
            {
                switch (e.PropertyName)
                {
                    case EventSignupEntryViewModel.IsValidParticipantNamePropertyName:
                        // Each error text is the field's own label, so a flagged field names what
                        // it expects; a valid field clears its flag with null.
                        nameEditText.Error = signupViewModel.IsValidParticipantName ? null : Strings.EventSignupEntry_Label_Name;
                        break;
                    case EventSignupEntryViewModel.IsValidNumberOfPeoplePropertyName:
                        numberOfPeopleEditText.Error = signupViewModel.IsValidNumberOfPeople ? null : Strings.EventSignupEntry_Label_NumberOfSignup;
                        break;
                    case EventSignupEntryViewModel.IsValidEmailPropertyName:
                        emailEditText.Error = signupViewModel.IsValidEmail ? null : Strings.EventSignupEntry_Label_Email;
                        break;
                    case EventSignupEntryViewModel.IsValidPhoneNumberPropertyName:
                        phoneNumberEditText.Error = signupViewModel.IsValidPhoneNumber ? null : Strings.EventSignupEntry_Label_PhoneNumber;
                        break;
                    case EventSignupEntryViewModel.IsValidAcceptTermsAndConditionsPropertyName:
                        termsCheckBox.Error = signupViewModel.IsValidAcceptTermsAndConditions ? null : Strings.EventSignupEntry_Checkbok_TermsAndConditions;
                        break;
                    case EventSignupEntryViewModel.TotalAmountTextPropertyName:
                        totalTextView.Text = Strings.EventSignupEntry_Label_Total + " " + signupViewModel.TotalAmountText;
                        break;
                }
            });
        }

        /// <summary>
        /// Nothing is sent while a field is wrong; the view model then raises the error flags.
        /// </summary>
        private void SendSignup()
        {
            // All values are copied at the moment of sending, because the view model validates
            // what it holds rather than what the views show.
            signupViewModel.ParticipantName = nameEditText.Text;
            signupViewModel.NumberOfPeopleToSignup = numberOfPeopleEditText.Text;
            signupViewModel.ParticipantEmail = emailEditText.Text;
            signupViewModel.ParticipantPhoneNumber = phoneNumberEditText.Text;
            signupViewModel.AcceptTermsAndConditions = termsCheckBox.Checked;

            var signupTask = signupViewModel.SignupVillageEventAsync();
            // A null task means the checks failed; because the overlay is shown only after this
            // point, it never appears for a rejected form.
            if (signupTask == null)
            {
                return;
            }

            // Covers the screen with a black mask for the length of the request.
            AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);
            signupTask.ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    DissmissAlertDialog();
                    // A faulted request gets the generic error text; a completed one is judged by
                    // its result.
                    if (task.IsFaulted)
                    {
                        ShowAlert(Strings.AlertDialog_Title_Error, Strings.EventSignupEntry_AlertMessage_Signup_Error_Description, false);
                    }
                    else
                    {
                        HandleSignupResult(task.Result);
                    }
                });
            });
        }

        private void HandleSignupResult(SignupEventResultDto result)
        {
            // A refusal shows the server's own message and keeps the form open for another try.
            if (!result.Success)
            {
                ShowAlert(Strings.AlertDialog_Title_Error, result.ErrorMessage, false);
            }
            else if (!string.IsNullOrEmpty(result.PaymentUrl))
            {
                // A successful answer with a payment address means the sign-up must be paid: the
                // address goes to EPayWebViewDialog, whose outcome arrives later in
                // onFinishDialog.
                var bundle = new Bundle();
                bundle.PutString(EPayWebViewDialog.EPayUrlKey, result.PaymentUrl);
                EPayWebViewDialog.NewInstance(bundle).Show(FragmentManager, "epay");
            }
            else
            {
                // Success without a payment address is a finished free sign-up, so OK closes the
                // screen.
                ShowAlert(Strings.AlertDialog_Title_Success, Strings.EventSignupEntry_AlertMessage_Signup_Success_Description, true);
            }
        }

        /// <summary>
        /// The payment page's answer: a paid sign-up is done, any other answer is an error.
        /// </summary>
        public void onFinishDialog(bool isSuccess)
        {
            if (isSuccess)
            {
                ShowAlert(Strings.AlertDialog_Title_Success, Strings.EventSignupEntry_AlertMessage_Signup_Success_Description, true);
            }
            else
            {
                ShowAlert(Strings.AlertDialog_Title_Error, Strings.EventSignupEntry_AlertMessage_Signup_Error_Description, false);
            }
        }

        private void ShowAlert(string title, string message, bool closeOnOk)
        {
            new AlertDialog.Builder(this, AlertDialog.ThemeHoloLight)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(Strings.Button_Ok, (sender, args) =>
                {
                    // Only success alerts pass true, so after an error the form and its entered
                    // values stay in place.
                    if (closeOnOk)
                    {
                        CloseActivity();
                    }
                })
                .Show();
        }
    }
}

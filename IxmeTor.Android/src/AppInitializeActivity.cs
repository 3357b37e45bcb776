/*
 * Start-up activity that readies the app and routes to the first screen. OnCreate sets up Branch
 * and applies the saved language; on Android 7.1 and below it first asks for read-phone-state.
 * InitialLoad then logs in, registering for push first when no device token is stored. On success
 * it opens either the main screen or the screen named by a deep link. The referring link reaches
 * it through referringLink, which Branch's session callback sets and Login's continuation reads.
 * If login finishes before the callback, the link is still null and the plain main screen opens.
 */
using System;
using System.Globalization;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using AndroidHUD;
using BranchXamarinSDK;
using Cirrious.CrossCore;
using Newtonsoft.Json;
using IxmeTor.Core;
using IxmeTor.Localization;
using IxmeTor.Core.Models.Village;
using System.Collections.Generic;


namespace IxmeTor.Android
{
    [Activity(Theme = "@style/AppThemeMain", LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask, MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter
        (
            new[] { Intent.ActionMain }
        )
    ]
    [IntentFilter
        (
            new[] { Intent.ActionView },
            Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
            DataScheme = "ixmetor",
            DataHost = "open"
        )
    ]
    [IntentFilter
    (
			new[] { Intent.ActionView },
            Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
            DataScheme = "https",
            DataHost = "links.example"
        )
    ]

    public class AppInitializeActivity : BaseActivity, ActivityCompat.IOnRequestPermissionsResultCallback, IBranchSessionInterface
    {
        private const string TAG = "AppInitializeActivity";

        private readonly LoginViewModel loginViewModel;
        private readonly IUserService userService;
        private readonly IVillageService villageService;
        private readonly ConfigurationViewModel configurationViewModel;
        private LanguageSettingViewModel languageSettingViewModel;
        private readonly VillageSelectionViewModel villageSelectionViewModel;
        // Null until InitSessionComplete receives a referring link. It is read once, right after a
        // successful login.
        private string referringLink;

        // Request code sent with the read-phone-state request; OnRequestPermissionsResult matches
        // on it.
        static readonly int REQUEST_READ_PHONE_STATE = 0;
        const int RequestLocationId = 0;
        const int RequestReadPhone = 1;

        // Services are resolved as shared singletons, while each view model is constructed fresh
        // for this activity.
        public AppInitializeActivity()
        {
            loginViewModel = Mvx.IocConstruct<LoginViewModel>();
            userService = Mvx.GetSingleton<IUserService>();
            villageService = Mvx.GetSingleton<IVillageService>();
            configurationViewModel = Mvx.IocConstruct<ConfigurationViewModel>();
            languageSettingViewModel = Mvx.IocConstruct<LanguageSettingViewModel>();
            villageSelectionViewModel = Mvx.IocConstruct<VillageSelectionViewModel>();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            BranchAndroid.Init(this, Resources.GetString(Resource.String.BranchIOKey), this);
            Branch.GetInstance();

            // When the launcher starts this activity above an existing task, such as tapping the
            // icon while the app already runs, this instance closes. The existing task shows
            // instead of start-up running again.
            if (!IsTaskRoot && Intent.HasCategory(Intent.CategoryLauncher) && Intent.Action != null && Intent.Action.Equals(Intent.ActionMain))
            {
                Finish();
                return;
            }

            AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);

            SetContentView(Resource.Layout.Main);
            // Runs before any alert is built, so Strings lookups use the saved language.
            SetApplicationLanguage();

            // NMr1 is API 25: up to there the permission flow comes first and ends in InitialLoad,
            // while newer versions start loading at once.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.NMr1)
            {
                CheckPermission();
            }
            else
            {
                InitialLoad();
            }
        }

        // With SingleTask, a later launch reuses this instance and lands here. Storing the intent
        // makes Intent reflect the newest launch.
        protected override void OnNewIntent(Intent intent)
        {
            Intent = intent;
        }

        // Only ~referring_link is kept. A missing key or a null value leaves referringLink
        // unchanged.
        public void InitSessionComplete(Dictionary<string, object> data)
        {
            Branch branch = Branch.GetInstance();
            branch.GetFirstReferringParams();
            branch.GetLastReferringParams();

            object value;
            if (!data.TryGetValue("~referring_link", out value))
                return;

            if (value != null)
            {
                this.referringLink = value.ToString();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DissmissAlertDialog();
        }

        // With a network connection, the app logs in. If Play Services is available and no token
        // is stored, login waits for registration to finish; otherwise it uses the stored token.
        // Without a network, a non-cancelable alert calls this method again from OK, as many times
        // as needed.
        void InitialLoad()
        {
            if (IsNetworkConnected())
            {
                if (IsPlayServicesAvailable() && string.IsNullOrEmpty(GetGCMRegistrationId()))
                {
                    // The handler is subscribed before the service starts, so its completion event
                    // cannot be missed.
                    RegistrationIntentService.RegisteredEventHandler += RegisteredEventHandler;
                    RegisterGoogleCloudMessaging();
                }
                else
                {
                    Login(userService.GetCurrentUser().DeviceToken);
                }
            }
            else
            {
                DissmissAlertDialog();
                var alert = new AlertDialog.Builder(this, AlertDialog.ThemeHoloLight);
                alert.SetCancelable(false);
                alert.SetMessage(Strings.Lost_Network_Connection);
                alert.SetPositiveButton(Strings.Button_Ok, (senderAlert, args) =>
                {
                    InitialLoad();
                });
                RunOnUiThread(() =>
                {
                    alert.Show();
                });
            }
        }

        // Login runs whether or not an ID came back, using null when there is none. Unsubscribing
        // stops a later registration from logging in again.
        void RegisteredEventHandler(object sender, EventArgs e)
        {
            GcmEventArgs gcmEventArgs = e as GcmEventArgs;

            if (gcmEventArgs != null && gcmEventArgs.RegisterationId != null)
            {
                Login(gcmEventArgs.RegisterationId);
            }
            else
            {
                Login(null);
            }
            RegistrationIntentService.RegisteredEventHandler -= RegisteredEventHandler;
        }

        private void RegisterGoogleCloudMessaging()
        {
            if (IsNetworkConnected() && IsPlayServicesAvailable())
            {
                Intent intent = new Intent(this, typeof(RegistrationIntentService));
                StartService(intent);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            Branch branch = Branch.GetInstance();
            branch.InitSession(this);
        }

        // Without a network connection nothing happens.
        void Login(string registrationId)
        {
            if (IsNetworkConnected())
            {
                // The continuation runs off the UI thread; when login fails or returns false, the
                // progress overlay goes and an alert offers to try again.
                loginViewModel.LoginAsync(registrationId).ContinueWith(task =>
                {
                    // IsFaulted is checked first because reading Result on a faulted task throws.
                    if (!task.IsFaulted && task.Result == true)
                    {
                        DissmissAlertDialog();

                        var branchKey = Resources.GetString(Resource.String.BranchIOKey);

                        if (this.referringLink != null)
                        {
                            var path = this.referringLink;
                            // The link is encoded, so one holding its own query string stays one
                            // request parameter.
                            var urlQueryString = WebServiceConfigurations.BranchIOWebApiDomainUrl + "?url=" + Uri.EscapeDataString(path) + "&branch_key=" + branchKey;

                            // The blocking waits inside this continuation hold a background
                            // thread, not the UI thread.
                            villageService.GetDeepLinkInfo(urlQueryString).ContinueWith(t =>
                            {
                                // A link the service does not know fails the lookup and opens the main screen.
                                DeepLink deeplink = t.IsFaulted ? null : t.Result;

                                if (deeplink != null)
                                {
                                    AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);

                                    // The link selects a village only when none is current; an
                                    // existing choice is kept.
                                    var village = villageService.GetCurrentVillage();
                                    // Blocks until the full list is loaded, because the selection
                                    // below needs it.
                                    var villages = System.Threading.Tasks.Task.Run(async () =>
                                    {
                                        return await villageSelectionViewModel.GetAllVillages();
                                    }).Result;

                                    if (village == null)
                                    {
                                        System.Threading.Tasks.Task.Run(async () =>
                                        {
                                            return await villageSelectionViewModel.SelectVillageBySharedVillageIdAsync(villages, deeplink.SharedVillageId);
                                        }).Wait();
                                    }

                                    DissmissAlertDialog();
                                    // The link's language replaces the stored setting for the
                                    // whole app, not just this launch.
                                    SetApplicationLanguageByLangCode(deeplink.Language);
                                    ActivityController.OpenMainScreenByDeepLink(this, deeplink.EventId, deeplink.NewsId, deeplink.Language);
                                }
                                else
                                {
                                    ActivityController.ShowMainScreen(this);
                                }
                            });
                        }
                        else
                        {
                            ActivityController.ShowMainScreen(this);
                        }
                    }
                    else
                    {
                        // Try Again calls Login with the same registration ID, so push
                        // registration is not repeated.
                        RunOnUiThread(() =>
                        {
                            DissmissAlertDialog();
                            new AlertDialog.Builder(this, AlertDialog.ThemeHoloLight)
                                .SetCancelable(false)
                                .SetMessage(Strings.AlertDialog_Title_Error)
                                .SetPositiveButton(Strings.Button_TryAgain, (senderAlert, args) => Login(registrationId))
                                .Show();
                        });
                    }
                });
            }
        }

        // Returns empty when there is no user or the token is null or empty, so callers test with
        // IsNullOrEmpty.
        private string GetGCMRegistrationId()
        {
            var userService = Mvx.GetSingleton<IUserService>();
            if (userService.GetCurrentUser() == null)
            {
                return string.Empty;
            }
            if (userService.GetCurrentUser().DeviceToken == null || string.IsNullOrEmpty(userService.GetCurrentUser().DeviceToken))
            {
                return string.Empty;
            }
            return userService.GetCurrentUser().DeviceToken;
        }

        // Maps the saved code to a culture: German to de, Danish to da, and English, Default or
        // any other code to en-GB.
        static void SetApplicationLanguage()
        {
            var languageSettingViewModel = Mvx.IocConstruct<LanguageSettingViewModel>();

            CultureInfo culture = null;

            if (languageSettingViewModel.CurrentLanguageCode != LanguageCode.Default)
            {                
                switch (languageSettingViewModel.CurrentLanguageCode)
                {
                    case LanguageCode.German:
                        culture = new CultureInfo("de");
                        break;
                    case LanguageCode.Danish:
                        culture = new CultureInfo("da");
                        break;
                    case LanguageCode.English:
                        culture = new CultureInfo("en-GB");
                        break;
                    default:
                        culture = new CultureInfo("en-GB");
                        break;
                }
            }
            else
            {
                culture = new CultureInfo("en-GB");
            }

            // Only the calling thread changes; from OnCreate that is the UI thread.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        // The request's answer arrives in OnRequestPermissionsResult, which continues with
        // InitialLoad.
        private void CheckPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadPhoneState) != global::Android.Content.PM.Permission.Granted)
            {
                RequestReadPhoneStagePermission();
            }
            else
            {
                InitialLoad();
            }
        }

        public void RequestReadPhoneStagePermission()
        {
            // Android asks for a rationale after the user has declined before. An explanation
            // alert comes first, and its OK button makes the request.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Manifest.Permission.ReadPhoneState))
            {
                var alert = new AlertDialog.Builder(this, AlertDialog.ThemeDeviceDefaultLight);
                alert.SetCancelable(false);
                alert.SetMessage(Strings.Permission_Message_Read_Phone_Stage);
                alert.SetPositiveButton(Strings.Button_Ok, (senderAlert, args) =>
                {
                    ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.ReadPhoneState }, REQUEST_READ_PHONE_STATE);
                });
                RunOnUiThread(() =>
                {
                    alert.Show();
                });
                return;
            }

            ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.ReadPhoneState }, REQUEST_READ_PHONE_STATE);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // Start-up goes on whether the permission was granted or denied.
            if (requestCode == REQUEST_READ_PHONE_STATE)
            {
                InitialLoad();
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        // Branch session errors are ignored, so start-up goes on with no referring link.
        public void SessionRequestError(BranchError error)
        {
            // No Implement
        }

        // Codes are matched case-insensitively; anything other than da or de, including null,
        // becomes English. The save is waited for, so the screens opened next read the language.
        void SetApplicationLanguageByLangCode(string lang)
        {
            CultureInfo culture = null;
            LanguageCode languageCode;

            if (string.Equals(lang, "da", StringComparison.InvariantCultureIgnoreCase))
            {
                culture = new CultureInfo("da");
                languageCode = LanguageCode.Danish;
            }
            else if (string.Equals(lang, "de", StringComparison.InvariantCultureIgnoreCase))
            {
                culture = new CultureInfo("de");
                languageCode = LanguageCode.German;
            }
            else
            {
                languageCode = LanguageCode.English;
                culture = new CultureInfo("en-GB");
            }

            // The culture is set on the calling thread; from Login that is the background
            // continuation.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            languageSettingViewModel.SaveCurrentLanguageAsync(languageCode).Wait();
        }
    }
}

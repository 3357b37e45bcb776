/*
 * Drives the app through the device shell's text commands, one xUnit test per job, and checks the
 * text the shell prints plus a few singletons read through Mvx. Every test calls Boot first: it
 * sets Device.DeviceId and gives the app an emptied folder of the test's own before Shell.Boot, so
 * settings saved by another test or an earlier run do not carry over. Do feeds command lines and
 * fails on any printed "CRASH" or "cannot:". Device, Shell and the Mvx container are static and
 * shared, which is why parallel runs are off. Dispose drains pending work, stops the device and
 * turns the network back on, so a test that switched it off leaves the next one online.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Webkit;
using Cirrious.CrossCore;
using DeviceShell;
using DeviceStandIn;
using IxmeTor.Android;
using IxmeTor.Core;
using Xunit;

// The device stand-in and the app's container are one per process: nothing runs beside the app's jobs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxmeTor.Tests
{
    /// <summary>
    /// The jobs of the app as a person does them: the app's own classes on the device stand-in, against the
    /// API replacement, driven by the device shell's commands and read from what it prints.
    /// </summary>
    [Collection("VillageApi")]
    public class AppJobTests : IDisposable
    {
        /// <summary>
        /// Reaches the test through constructor injection; only its BaseUrl is used, as the server
        /// address handed to Shell.Boot.
        /// </summary>
        private readonly VillageApiFixture api;

        public AppJobTests(VillageApiFixture api)
        {
            this.api = api;
            // The runner blocks pool threads of its own while a test runs; idle waits must not wait for them.
            Device.HostBusyThreads = Enumerable.Range(0, 10).Min(i =>
            {
                // Ten samples 5 ms apart, and the constructor keeps the smallest, so a pool thread
                // that is busy for only a moment is not counted as held by the runner.
                Thread.Sleep(5);
                ThreadPool.GetMaxThreads(out int max, out _);
                ThreadPool.GetAvailableThreads(out int available, out _);
                // Threads in use are max minus available; the current thread is subtracted when it
                // is itself a pool thread, because running this constructor is what keeps it busy.
                // Example: max 32767, available 32762 on a pool thread gives 5 - 1 = 4.
                return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
            });
        }

        public void Dispose()
        {
            // Pending work of the test runs out first, so nothing is still running when the device
            // stops.
            Device.RunUntilIdle();
            Device.Stop();
            // Runs even when the test failed, so a test that left the network off can't make the
            // next test's start fail.
            Device.SetNetwork(true);
        }

        /// <summary>Boots the app on a new device of this test (own id, unless it has none, and folder) and picks the village unless null.</summary>
        private string Boot(string village = "Toftlund", bool hasDeviceId = true, [CallerMemberName] string name = null)
        {
            // The folder is named after the calling test method, so each test keeps what the app
            // saves apart from the others; deleting it first makes every boot a first start.
            var folder = Path.Combine(AppContext.BaseDirectory, "app-jobs", name);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            // "job-" plus the method name gives each test a device id of its own; a null id is how
            // the refused-login test starts a phone without one.
            Device.DeviceId = hasDeviceId ? "job-" + name : null;
            Shell.Boot(api.BaseUrl, folder);
            // With a village, typing its name narrows the choice list so that row 0 is that
            // village, and tapping it reaches the main screen. Either way the printed screen is
            // returned for the test to check.
            return village == null ? Do("screen") : Do("type searchBarView " + village, "item villageListView 0", "screen");
        }

        /// <summary>Types the lines into the shell; answers what it printed, which shows no crash.</summary>
        private static string Do(params string[] lines)
        {
            // One writer collects the output of all lines in order, and the checks run only after
            // the last line, so a crash on any line fails the call.
            var output = new StringWriter();
            foreach (var line in lines)
            {
                Shell.Execute(line, output);
            }
            Assert.DoesNotContain("CRASH", output.ToString());
            Assert.DoesNotContain("cannot:", output.ToString());
            return output.ToString();
        }

        private static string Screen()
        {
            // Null when no activity is in front, for example after the app has been sent to the
            // background; otherwise the class name, which is what the tests compare against.
            return Device.CurrentActivity?.GetType().Name;
        }

        [Fact]
        public void FirstStart_RegistersLogsInAndKeepsTheChosenVillage()
        {
            // No village is picked, so the app stays on the choice screen, where the full list has
            // Toftlund at row 3.
            var choice = Boot(null);
            Assert.Contains("screen VillageSelectionActivity", choice);
            Assert.Contains("[3] lbNameVillage: \"Toftlund\"", choice);
            // Tapping the empty search bar gives it the focus style: the search icon on its left.
            Do("tap searchBarView");
            Assert.NotNull(Device.Run(() => Device.CurrentActivity.FindViewById<SearchBarView>(Resource.Id.searchBarView).GetCompoundDrawables()[0]));
            // "to" matches both Bevtoft and Toftlund; the drawer list printed straight after row 1
            // shows that the list ends there.
            var narrowed = Do("type searchBarView to", "tap searchBarView", "screen");
            Assert.Contains("[0] lbNameVillage: \"Bevtoft\"\n    [1] lbNameVillage: \"Toftlund\"\n  list RightSideMenuDrawer", narrowed);
            // Tapping the bar's right side empties the text, and the full list returns with
            // Agerskov at row 0.
            Assert.Contains("searchBarView: \"\"\n  list villageListView\n    [0] lbNameVillage: \"Agerskov\"", Do("tap searchBarView right", "screen"));

            // Row 3 of the full list is Toftlund, as the first check showed.
            var main = Do("item villageListView 3", "screen");
            Assert.Contains("screen MyVillageActivity", main);
            Assert.Contains("villageNameTextView: \"Toftlund\"\n  weatherTextView: \"4.5° Light rain\"", main);
            // The token saved for the user has to be the device's GCM token.
            Assert.Equal(Device.GcmToken, Mvx.GetSingleton<IUserService>().GetCurrentUser().DeviceToken);
            Assert.Equal("Toftlund", Mvx.GetSingleton<IVillageService>().GetCurrentVillage().Name);
        }

        [Fact]
        public void FirstStart_ALoginTheServerRefuses_TakesTheProgressAway_AndOffersToTryAgain()
        {
            // A phone without an id (no MEID) is refused by the server.
            var refused = Boot(null, hasDeviceId: false);
            Assert.Contains("alert: Oh no! Something went wrong [Try again]", refused);
            // The progress dialog has to be gone once the refusal alert is up.
            Assert.False(AndroidHUD.AndHUD.Shared.CurrentDialog.IsShowing);
            // Its OK tries again; with still no id the same alert comes back.
            Assert.Contains("alert: Oh no! Something went wrong", Do("alert ok"));
        }

        [Fact]
        public void SecondStart_GoesStraightToTheMainScreen()
        {
            Boot();
            // "restart" boots again with the same folder, so the village saved by Boot is still
            // there.
            var again = Do("restart", "screen");
            Assert.DoesNotContain("VillageSelectionActivity", again);
            Assert.Contains("screen MyVillageActivity", again);
            Assert.Contains("villageNameTextView: \"Toftlund\"", again);
        }

        [Fact]
        public void PickUp_OpensTheVillagesPageOnThePickUpSite()
        {
            Boot();
            // The button opens Toftlund's Landsbylift address with a VIEW intent.
            Assert.Contains("opened outside the app: android.intent.action.VIEW http://www.landsbylift.example/toftlund", Do("tap buttonPickUp"));
        }

        [Fact]
        public void NetworkOffAtStart_ShowsTheLostNetworkAlert_AndItsOkTriesAgain()
        {
            // Switched off before the boot, so the very first call already fails.
            Device.SetNetwork(false);
            var start = Boot(null);
            // The doubled backslash matches a literal backslash-n in the printed alert text.
            Assert.Contains("alert: No network connection.\\nPlease try again [OK]", start);
            Assert.Contains("alert: No network connection", Do("alert ok"));
            // OK while still offline retries, shows the alert again and leaves the app on its
            // start screen.
            Assert.Equal(nameof(AppInitializeActivity), Screen());

            // Once the network is back, the same OK lets the start go on to the village choice.
            Assert.Contains("screen VillageSelectionActivity", Do("network on", "alert ok", "screen"));
        }

        [Fact]
        public void SideMenu_EachItemOpensItsScreen()
        {
            Boot();
            // Select is lazy: the commands run only as Assert.Equal walks the sequence, one step
            // at a time and in this order. "back" sends back and then "wait" in place of a menu
            // item; every other step opens the drawer and taps that row.
            var opened = new[] { "2", "3", "4", "back", "5", "back", "1" }.Select(item =>
            {
                Do(item == "back" ? "back" : "menu toggle_notification", item == "back" ? "wait" : "item RightSideMenuDrawer " + item);
                return Screen();
            });
            Assert.Equal(new[] { "NotificationListActivity", "VillageSelectionActivity", "LanguageSettingActivity", "VillageSelectionActivity",
                "VillageClusterActivity", "VillageSelectionActivity", "MyVillageActivity" }, opened);
        }

        [Fact]
        public void Drawer_ShowsTheUnreadCount_BackClosesIt_AndTwoBacksSendTheAppBack()
        {
            Boot();
            // The drawer opens from the toggle_notification menu item.
            Assert.Contains("list RightSideMenuDrawer (drawer open)", Do("menu toggle_notification", "screen"));
            // A new device has read none of Toftlund's two notifications, so the badge shows 2.
            Assert.Contains("[2] menu_name: \"Notification\" | menuNotificationText: \"2\"", Do("screen"));

            // The first back closes the drawer, the next asks with a toast, and the one after that
            // sends the app to the background, leaving no activity in front.
            Assert.Contains("(drawer closed)", Do("back", "screen"));
            Assert.Contains("toast: Are you sure you want to close the app?", Do("back"));
            Assert.Contains("app moved to the background", Do("back"));
            Assert.Null(Device.CurrentActivity);
        }

        [Fact]
        public void Language_DanishThenGerman_IsSavedAndTheMainScreenShowsIt()
        {
            Boot();
            // Row 0 of the language list is Danish and row 1 German; after a choice the app is
            // back on the main screen with translated titles.
            var danish = Do("menu toggle_notification", "item RightSideMenuDrawer 4", "item listViewLanguage 0", "screen");
            Assert.Contains("screen MyVillageActivity\n  menu: toggle_notification\n  toolbarTitle: \"Hjem\"", danish);
            Assert.Contains("buttonMap: \"Kort\"", danish);
            Assert.Equal(LanguageCode.Danish, Mvx.GetSingleton<ISettingService>().GetCurrentLanguageCode());

            var german = Do("menu toggle_notification", "item RightSideMenuDrawer 4", "item listViewLanguage 1", "screen");
            Assert.Contains("toolbarTitle: \"Startseite\"", german);
            Assert.Contains("buttonMap: \"Karte\"", german);
            Assert.Equal(LanguageCode.German, Mvx.GetSingleton<ISettingService>().GetCurrentLanguageCode());
        }

        [Fact]
        public void NearbyVillages_SwitchesFollowSelectAll_OkReloadsTheList_CancelKeepsTheChoice()
        {
            Boot();
            // Row 5 of the drawer opens the nearby-villages choice from the news list; both
            // villages and "Select all" start switched on.
            Do("tap buttonVillageNews", "menu toggle_notification", "item RightSideMenuDrawer 5");
            Assert.Contains("[0] switchvillageclustersellectall: \"Select all\" [on]\n    [1] switchvillageclusterfilter: \"Agerskov\" [on]\n    [2] switchvillageclusterfilter: \"Bevtoft\" [on]", Do("screen"));
            // Switching "Select all" off switches every village off with it.
            Assert.Contains("[0] switchvillageclustersellectall: \"Select all\" [off]\n    [1] switchvillageclusterfilter: \"Agerskov\" [off]\n    [2] switchvillageclusterfilter: \"Bevtoft\" [off]", Do("tap switchvillageclustersellectall", "screen"));
            // The index after the command counts only the village switches, so 0 is Agerskov. One
            // village on is not enough to turn "Select all" on.
            Assert.Contains("[0] switchvillageclustersellectall: \"Select all\" [off]\n    [1] switchvillageclusterfilter: \"Agerskov\" [on]", Do("tap switchvillageclusterfilter 0", "screen"));
            // With both villages on again, "Select all" follows and turns on.
            Assert.Contains("[0] switchvillageclustersellectall: \"Select all\" [on]", Do("tap switchvillageclusterfilter 1", "screen"));

            // Bevtoft off, then OK reloads the news list with Agerskov's news in it.
            var news = Do("tap switchvillageclusterfilter 1", "tap mButtonOk", "screen");
            Assert.Contains("screen NewsListActivity", news);
            Assert.Contains("\"New bus times\" | listNews_details: \"Agerskov", news);

            // Cancel after switching all off must keep the saved choice: the list still shows
            // Agerskov's news, and reopening shows Agerskov on and Bevtoft off.
            Do("menu toggle_notification", "item RightSideMenuDrawer 5", "tap switchvillageclustersellectall", "tap mButtonCanCel");
            Assert.Contains("\"New bus times\"", Do("screen"));
            Assert.Contains("[1] switchvillageclusterfilter: \"Agerskov\" [on]\n    [2] switchvillageclusterfilter: \"Bevtoft\" [off]", Do("menu toggle_notification", "item RightSideMenuDrawer 5", "screen"));
        }

        [Fact]
        public void News_ListAndDetail()
        {
            Boot();
            var list = Do("tap buttonVillageNews", "screen");
            // Newest first: the handball news is row 0. Official news shows its municipality
            // first, as row 1 does.
            Assert.Contains("[0] listNews_headline: \"Handball match on video\" | listNews_details: \"Toftlund", list);
            Assert.Contains("[1] OfficialNewsTextView: \"Tønder Kommune\" | listNews_headline: \"Christmas lights on the square\"", list);
            var detail = Do("item itemListView 1", "screen");
            Assert.Contains("newsHeadline: \"Christmas lights on the square\"", detail);
            Assert.Contains("newsDetail: \"The lights go on Saturday at 16.\"", detail);
        }

        [Fact]
        public void Events_ListDetailAndShare()
        {
            Boot();
            // Row 1 of the event list is the Christmas market; row 0, opened next, is the
            // Christmas dinner with its price.
            Assert.Contains("[1] TextView2: \"Christmas market\" | TextView3: \"Tønder Kommune\" | TextView4: \"Toftlund\"", Do("tap buttonCalendar", "screen"));
            var detail = Do("item itemListView 0", "screen");
            Assert.Contains("eventName: \"Christmas dinner\"", detail);
            Assert.Contains("eventPrice: \"150.00 kr.\"", detail);
            // The share text joins name, description and the app's store address with " | ".
            Assert.Contains("facebook share: Christmas dinner | Three courses at the village hall. | https://play.google.com/store/apps/details?id=dk.ixmetor",
                Do("tap buttonShare"));
            // Sharing leaves the event detail open.
            Assert.Equal("EventDetailActivity", Screen());
        }

        /// <summary>Opens the sign-up of the event at that row of the event list and fills its form.</summary>
        private static string SignUp(int row, string name, string people, string email)
        {
            // The phone number is fixed and always valid, so only name, number of people and email
            // vary. The terms box is ticked so that only these fields can be flagged.
            Do("tap buttonCalendar", "item itemListView " + row, "tap buttonSignup", "type editName " + name, "type editNumberOfPeople " + people,
                "type editEmail " + email, "type editPhoneNumber 12345678", "tap checkTerms");
            return Do("tap buttonSendSignup", "screen");
        }

        [Fact]
        public void SignUp_AnEmptyOrWrongFieldShowsItsFlag_AndSendsNothing()
        {
            Boot();
            // The count before the form is sent, so the check looks only at what is shown after
            // it.
            int shown = Device.Shown.Count;
            // "anna@example" has no dot after the @, so the email is flagged; "0" people is
            // flagged as below 1.
            var form = SignUp(1, string.Empty, "0", "anna@example");
            Assert.Contains("editName: \"\" error \"Name\"", form);
            Assert.Contains("editNumberOfPeople: \"0\" error \"Number of attendees\"", form);
            Assert.Contains("editEmail: \"anna@example\" error \"Email\"", form);
            Assert.DoesNotContain("editPhoneNumber: \"12345678\" error", form);
            // No progress dialog means no request was sent, and no alert came either.
            Assert.DoesNotContain("progress shown", Device.Shown.Skip(shown));
            Assert.Empty(Device.Alerts);
        }

        [Fact]
        public void SignUp_AFreeEventSignsUpAndSaysSo()
        {
            Boot();
            // Row 1 is the free Christmas market; two people sign up and the success alert
            // follows.
            Assert.Contains("alert: Success! - You are now signed up to this event.", SignUp(1, "Anna", "2", "anna@example.dk"));
            Do("alert ok");
            Assert.Equal("EventDetailActivity", Screen());
        }

        [Fact]
        public void SignUp_TheServersRefusalShowsItsErrors()
        {
            Boot();
            // Row 0 is the Christmas dinner; 9 people are more than its seats left, so the server
            // refuses. Only the text around the number is checked, not the number itself.
            var refused = SignUp(0, "Anna", "9", "anna@example.dk");
            Assert.Contains("alert: Oh no! Something went wrong - Only ", refused);
            Assert.Contains(" seats are left.", refused);
            Assert.Equal("EventSignupActivity", Screen());
        }

        [Fact]
        public void SignUp_APaidEventOpensThePaymentPage_WhichReportsOnlyWhenFinished()
        {
            Boot();
            // One person for the paid dinner opens the payment dialog, whose web view loads the
            // payment page.
            var page = SignUp(0, "Anna", "1", "anna@example.dk");
            Assert.Contains("totalTextView: \"Total price 150.00 kr.\"", page);
            Assert.Contains("dialog EPayWebViewDialog\n  webView: page http://api/Payment/<id>", page);
            // Nothing is reported while the payment is still open.
            Assert.Empty(Device.Alerts);
            // Back does not close the payment dialog; the shell still lists it after the form.
            Assert.Contains("buttonSendSignup: \"Pay\"\ndialog EPayWebViewDialog", Do("back", "screen"));

            // Cancelling the page reports the failed signup and closes the dialog, leaving the
            // signup form open.
            var unpaid = Do("page cancel", "alert ok", "screen");
            Assert.Contains("alert: Oh no! Something went wrong - An error occurred while trying to sign up.", unpaid);
            Assert.Contains("screen EventSignupActivity", unpaid);
            Assert.Empty(Device.Dialogs);
            // Sending again opens a new payment dialog, which this time is finished.
            Do("tap buttonSendSignup");

            var dialog = Device.Dialogs.OfType<EPayWebViewDialog>().Single();
            // The web view's JavaScript interface registered as "Android" is fetched so the page's
            // call can be made from here.
            var bridge = dialog.Dialog.ContentView.FindViewById<WebView>(Resource.Id.webView).JavascriptInterfaces["Android"];
            // FinishPayment is called by reflection on the device's thread through Device.Run;
            // "done" and "signup" end the payment, giving the success alert and closing the
            // dialog.
            Device.Run(() => bridge.GetType().GetMethod("FinishPayment").Invoke(bridge, new object[] { "done", "signup" }));
            var paid = Do("screen");
            Assert.Contains("alert: Success! - You are now signed up to this event.", paid);
            Assert.DoesNotContain("EPayWebViewDialog", paid);
        }

        [Fact]
        public void Map_ShowsThePoints_AndTheFilterHidesTheCategoriesSwitchedOff()
        {
            Boot();
            var map = Do("tap buttonMap", "screen");
            // Split yields one more piece than there are matches, so this counts three Toftlund
            // points on the map.
            Assert.Equal(3, map.Split("- Toftlund").Length - 1);
            // "Select all" off switches all three category switches off, and on again switches
            // them back.
            var filter = Do("tap buttonFilter", "tap item_point_of_interest_filter_select_all", "screen");
            Assert.Contains("[0] item_point_of_interest_filter_select_all: \"Select all\" [off]\n    [1] item_point_of_interest_swicht_compat: \"Shops\" [off]\n    [2] item_point_of_interest_swicht_compat: \"Sights\" [off]\n    [3] item_point_of_interest_swicht_compat: \"Sports\" [off]", filter);
            Assert.Contains("[0] item_point_of_interest_filter_select_all: \"Select all\" [on]", Do("tap item_point_of_interest_filter_select_all", "screen"));

            // Switch 0 is Shops; saving with it off hides the village shop but keeps the church.
            var saved = Do("tap item_point_of_interest_swicht_compat 0", "tap point_of_interest_filter_button_ok", "screen");
            Assert.DoesNotContain("Village shop", saved);
            Assert.Contains("-: \"Church (55.1891, 9.0701) Kirkegade 1 - Toftlund\"", saved);

            // Sights switched off and then cancelled must change nothing: the church stays, and
            // reopening the filter shows Shops off and Sights on.
            var cancelled = Do("tap buttonFilter", "tap item_point_of_interest_swicht_compat 1", "tap point_of_interest_filter_button_cancel", "screen");
            Assert.Contains("Church", cancelled);
            Assert.Contains("[1] item_point_of_interest_swicht_compat: \"Shops\" [off]\n    [2] item_point_of_interest_swicht_compat: \"Sights\" [on]", Do("tap buttonFilter", "screen"));
        }

        [Fact]
        public void Notifications_ListAndDetail_OpeningOneMarksItReadAndTheBadgeGoesDown()
        {
            Boot();
            // Newest first: Christmas lights is row 0, Water off row 1.
            var list = Do("menu toggle_notification", "item RightSideMenuDrawer 2", "screen");
            Assert.Contains("[0] notificationTitle: \"Christmas lights\" | notificationDetail: \"The lights go on Saturday at 16.\"", list);
            // Opening a notification marks it read, so the badge goes from 2 to 1.
            var detail = Do("item itemListView 1", "screen");
            Assert.Contains("notificationTitle: \"Water off\"\n  notificationDetail: \"No water on Kirkegade Tuesday 9-12.\"", detail);
            Assert.Contains("[2] menu_name: \"Notification\" | menuNotificationText: \"1\"", Do("back", "menu toggle_notification", "screen"));
            // The Christmas lights notification carries a news id, so opening it shows the news;
            // it is marked read too, and the badge reaches 0.
            Assert.Contains("newsHeadline: \"Christmas lights on the square\"", Do("back", "item itemListView 0", "screen"));
            Assert.Contains("[2] menu_name: \"Notification\" | menuNotificationText: \"0\"", Do("back", "menu toggle_notification", "screen"));
        }
    

        [Fact]
        public void Push_InFront_ShowsTheBanner_WhoseTapOpensTheNews()
        {
            Boot();
            // A push that arrives while the notification list is in front carries the Christmas
            // news id and history id 0.
            var banner = Do("menu toggle_notification", "item RightSideMenuDrawer 2",
                "push alert=Christmas_lights\\nOn_Saturday newsId=b2aa4e65-eec5-4985-afa6-bf8b7f1538ba notificationHistoryId=0");
            // The alert's two lines show in the banner joined by " - ", and the open screen stays
            // in front.
            Assert.Contains("banner: Christmas lights - On Saturday", banner);
            Assert.Equal("NotificationListActivity", Screen());
            // Tapping the banner opens the news the push names.
            Assert.Contains("newsHeadline: \"Christmas lights on the square\"", Do("banner", "screen"));
        }

        [Fact]
        public void Push_InTheBackground_PostsANotification_WhoseTapOpensItsDetail()
        {
            Boot();
            // The notification without a news id is Water off; its history id is read through the
            // app's own service, because the push has to carry the id this device knows it by for
            // the detail to open.
            var waterOff = Mvx.GetSingleton<IVillageService>().GetNotificationListAsync(0, 10).Result.Single(n => n.NewsId == null);
            // Two backs from the main screen send the app to the background, so the push is posted
            // as a notification, not a banner.
            Do("back", "back");
            Assert.Null(Device.CurrentActivity);

            var posted = Do("push alert=Water_off\\nTuesday notificationHistoryId=" + waterOff.NotificationHistoryId);
            Assert.Contains("notification: Water off - Tuesday", posted);
            var detail = Do("notification 0", "screen");
            Assert.Contains("screen NotificationDetailActivity", detail);
            Assert.Contains("notificationTitle: \"Water off\"", detail);
            // Tapping the posted notification removes it.
            Assert.Empty(Device.Notifications);
        }

        [Fact]
        public void Link_OnADeviceWithoutAVillage_TakesTheSharedVillageAndLanguage_AndOpensTheEvent()
        {
            // No village is chosen, so the link has to bring the village and language with it.
            Boot(null);
            var linked = Do("link ixmetor://open/concert", "screen");
            Assert.Contains("eventName: \"Neujahrskonzert\"", linked);
            Assert.Contains("buttonSignup: \"Anmelden\"", linked);
            // The shared village and the German language are both saved.
            Assert.Equal("Agerskov", Mvx.GetSingleton<IVillageService>().GetCurrentVillage().Name);
            Assert.Equal(LanguageCode.German, Mvx.GetSingleton<ISettingService>().GetCurrentLanguageCode());
            // Back from the linked event goes to the main screen of the shared village.
            Assert.Contains("screen MyVillageActivity", Do("back", "screen"));
        }

        [Fact]
        public void Link_KeepsTheChosenVillage_AndAnUnknownLinkOpensTheMainScreen()
        {
            Boot();
            var lights = Do("tap buttonMap", "link https://links.example/lights", "screen");
            Assert.Contains("newsHeadline: \"Christmas lights on the square\"", lights);
            // The link's language is saved before its screen opens.
            Assert.Contains("toolbarTitle: \"Nyheder\"", lights);
            // A link does not replace a village already chosen.
            Assert.Equal("Toftlund", Mvx.GetSingleton<IVillageService>().GetCurrentVillage().Name);
            // An unknown link opens the main screen, still in the language the previous link
            // saved.
            Assert.Contains("screen MyVillageActivity\n  menu: toggle_notification\n  toolbarTitle: \"Hjem\"", Do("link https://links.example/unknown", "screen"));
        }

        [Fact]
        public void Network_OffShowsTheLostNetworkAlertOnAScreen_AndOnTakesItAway()
        {
            Boot();
            // Switched off while a screen is in front, the lost-network alert shows on that
            // screen.
            Assert.Contains("alert: No network connection", Do("tap buttonVillageNews", "network off", "screen"));
            // Switching it back on takes the alert away.
            Assert.DoesNotContain("alert:", Do("network on", "screen"));
        }
    }
}

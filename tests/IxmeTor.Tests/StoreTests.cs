/*
 * Integration tests that run the app's own registrations and SQLite store in a HOME folder under
 * the test output, faking only IRestService and IDeviceService with DispatchProxy. xUnit builds
 * the class once per test, so the constructor uses a static flag under a lock to run SetUpStore
 * only once per process. The fake REST service looks up each call's method name in the static
 * Server dictionary, so a test installs its handlers before it calls a service. Because some saves
 * are fire-and-forget, tests poll with WaitFor. The store and Server are shared across tests,
 * which is why ids are made unique where rows could collide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using IxmeTor.Core;
using Xunit;
using AndroidSQLite = IxmeTor.Android.AndroidSQLite;

namespace IxmeTor.Tests
{
    /// <summary>
    /// The app's own store (AndroidSQLite, in a folder of these tests) under the services as the
    /// app registers them; only the web API and the phone's ids are small fakes.
    /// </summary>
    public class StoreTests
    {
        /// <summary>
        /// Keyed by IRestService method name; a call with no handler fails through the dictionary
        /// indexer with KeyNotFoundException. Assigning a key replaces the earlier handler.
        /// </summary>
        private static readonly Dictionary<string, Func<object[], object>> Server = new Dictionary<string, Func<object[], object>>();
        /// <summary>
        /// The lock ensures that only one thread runs SetUpStore, and the static flag keeps it from
        /// running again for later test instances.
        /// </summary>
        private static readonly object SetupLock = new object();
        private static bool ready;

        public StoreTests()
        {
            lock (SetupLock)
            {
                if (!ready)
                {
                    // ready is set only after setup returns, so if setup throws, the next test
                    // tries it again.
                    SetUpStore();
                    ready = true;
                }
            }
        }

        private static void SetUpStore()
        {
            // The folder is deleted first, so each run starts from an empty store.
            var home = Path.Combine(AppContext.BaseDirectory, "store-tests-home");
            if (Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
            Directory.CreateDirectory(home);
            // On Unix, .NET derives the personal folder from HOME, so pointing HOME here moves the
            // store into this folder.
            Environment.SetEnvironmentVariable("HOME", home);
            // AndroidSQLite asks for the personal folder, which .NET reports only once it exists.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));

            // The fakes are registered after App.Initialize, so they take the place of the app's
            // registrations for these two interfaces.
            IxmeTor.Android.App.Initialize(new global::Android.Content.Context());
            // Every REST call is forwarded by name, with its arguments, to the handler the current
            // test put in Server.
            Mvx.RegisterSingleton<IRestService>(Fake<IRestService>.Create((name, args) => Server[name](args)));
            // The device fake answers "mobile-1" for the mobile id and "Android" for the OS, and
            // an empty string for anything else; the user test checks for "mobile-1".
            Mvx.RegisterSingleton<IDeviceService>(Fake<IDeviceService>.Create((name, args) => name == "GetMobileDeviceId" ? "mobile-1" : name == "GetDeviceOS" ? "Android" : string.Empty));

            // The repositories create their tables when first built; the store is ready once all exist.
            Mvx.GetSingleton<IUserService>();
            Mvx.GetSingleton<INearbyVillageService>();
            Mvx.GetSingleton<IPointOfInterestService>();
            // A separate AndroidSQLite instance checks the tables, polling because building the
            // services does not wait for table creation to finish.
            var sqlite = new AndroidSQLite();
            Assert.True(WaitFor(() => sqlite.TableExists<Setting>() && sqlite.TableExists<User>() && sqlite.TableExists<Village>()
                && sqlite.TableExists<NearbyVillage>() && sqlite.TableExists<PointOfInterestCategory>()));
        }

        /// <summary>
        /// Some saves are fire-and-forget (async void), so their result is awaited by polling.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            // Up to 250 checks 20 ms apart, about five seconds in all.
            for (int i = 0; i < 250 && !condition(); i++)
            {
                Thread.Sleep(20);
            }
            // Checked once more after the loop, so a condition that became true during the last
            // sleep still counts, and the caller asserts the result.
            return condition();
        }

        [Fact]
        public void LanguageSetting_IsSavedAndReadBack()
        {
            var settingService = Mvx.GetSingleton<ISettingService>();

            // Each save is polled until the read returns the new language, since the save may
            // finish later.
            settingService.SaveCurrentLanguageCode(LanguageCode.German);
            Assert.True(WaitFor(() => settingService.GetCurrentLanguageCode() == LanguageCode.German));
            Assert.Equal("de", settingService.GetCurrentLanguageCodeString());

            settingService.SaveCurrentLanguageCode(LanguageCode.Danish);
            Assert.True(WaitFor(() => settingService.GetCurrentLanguageCode() == LanguageCode.Danish));
            // A new service over a fresh repository and connection proves that the value was
            // written to the store and not only held in memory.
            var reopened = new SettingService(new SettingRepository(new AndroidSQLite()), null);
            Assert.Equal("da", reopened.GetCurrentLanguageCodeString());
        }

        [Fact]
        public async Task CurrentVillageAndUser_AreKept()
        {
            // Login returns a device id and a first village; a later UpdateUserAsync returns a
            // second village.
            Server["LoginAsync"] = args => Task.FromResult(new UserLoginWebServiceResult { Success = true, DeviceId = "device-42", Village = VillageResult("v-1", "Toftlund") });
            Server["UpdateUserAsync"] = args => Task.FromResult(new UpdateUserWebServiceResult { Success = true, Village = VillageResult("v-2", "Tinglev") });
            var userService = Mvx.GetSingleton<IUserService>();
            var villageService = Mvx.GetSingleton<IVillageService>();

            Assert.True(await userService.LoginAsync("token-1"));
            var user = userService.GetCurrentUser();
            // The stored user combines the server's device id, the token passed to LoginAsync, and
            // the mobile id from the device fake.
            Assert.Equal(new[] { "device-42", "token-1", "mobile-1" }, new[] { user.DeviceId, user.DeviceToken, user.MobileDeviceId });
            Assert.Equal("Toftlund", villageService.GetCurrentVillage().Name);
            // The server sends latitude as the text "55.1"; the test expects it stored as 55.1f.
            Assert.Equal(55.1f, villageService.GetCurrentVillage().Latitude);

            // Choosing v-2 goes through UpdateUserAsync, and the village in that reply is expected
            // to replace the stored one.
            Assert.True(await userService.UserSelectVillageAsync(user, new Village { Id = "v-2" }));
            // Fresh repositories confirm both records on disk; the device id is unchanged by the
            // village update.
            var reopened = await new VillageRepository(new AndroidSQLite()).GetVillageAsync();
            Assert.Equal(new[] { "v-2", "Tinglev", "https://lift.example/v-2" }, new[] { reopened.Id, reopened.Name, reopened.Landsbylift });
            Assert.Equal("device-42", (await new UserRepository(new AndroidSQLite()).GetUserAsync()).DeviceId);
        }

        [Fact]
        public async Task NearbyVillages_MergeKeepsKnownSwitches_AndTheChoiceIsSaved()
        {
            // New GUIDs keep these rows apart from rows written by other tests in the shared
            // store.
            var home = Guid.NewGuid();
            Guid known = Guid.NewGuid(), knownOn = Guid.NewGuid(), added = Guid.NewGuid();
            await Mvx.GetSingleton<IVillageRepository>().SaveVillageAsync(new Village { Id = home.ToString(), Name = "Home" });
            var nearbyVillageService = Mvx.GetSingleton<INearbyVillageService>();
            // Seeds the stored switches: known is off and knownOn is on.
            await nearbyVillageService.SaveNearbyVillagesSetting(new List<NearbyVillage> { Nearby(known, false, home), Nearby(knownOn, true, home) });

            // The server's switches are ignored: a known village keeps the stored one, a new one is on.
            Server["GetNearbyVillagesSettingAsync"] = args => Task.FromResult<IList<NearbyVillage>>(new List<NearbyVillage>
            {
                Nearby(known, true, home), Nearby(knownOn, false, home), Nearby(added, false, home)
            });
            var viewModel = new NearbyVillageFilterSettingViewModel(nearbyVillageService);
            // Loading through the view model fetches from the server and merges; the expected
            // result is known=false, knownOn=true and the new village true.
            await viewModel.LoadNearbyVillagesSettingAsync();

            var stored = (await nearbyVillageService.GetNearbyVillagesSettingAsync()).ToDictionary(v => v.Id, v => v.IsInclude);
            Assert.Equal(new Dictionary<Guid, bool> { { known, false }, { knownOn, true }, { added, true } }, stored);
            // One stored switch is off, so select-all is false after the load.
            Assert.False(viewModel.SelectAll);

            viewModel.SelectAll = true;
            // After turning all switches on and saving, every stored village is included.
            await viewModel.SaveNearbyVillagesSetting();
            Assert.All(await nearbyVillageService.GetNearbyVillagesSettingAsync(), v => Assert.True(v.IsInclude));
            // The string form is expected to hold one comma-separated entry per village, so three
            // villages give three parts.
            Assert.Equal(3, (await nearbyVillageService.GetNearbyVillagesSettingAsString()).Split(',').Length);

            // Without a current village the sync still stores the server's list.
            await Mvx.GetSingleton<IVillageService>().ClearCurrentVillageAsync();
            // The server now lists only the added village, and the sync runs with no current
            // village.
            Server["GetNearbyVillagesSettingAsync"] = args => Task.FromResult<IList<NearbyVillage>>(new List<NearbyVillage> { Nearby(added, false, home) });
            await nearbyVillageService.SyncNearbyVillagesSettingWithServerAsyc();
            // Read by home id straight from the repository: a single row shows that the server's
            // list replaced the earlier three.
            Assert.Single(await Mvx.GetSingleton<INearbyVillageRepository>().GetNearbyVillagesSettingAsync(home));
        }

        [Fact]
        public async Task PointOfInterestCategories_SyncKeepsFilter_AndTheFilterIsSaved()
        {
            var pointOfInterestService = Mvx.GetSingleton<IPointOfInterestService>();
            // Seeds park off and shop on before the sync.
            await pointOfInterestService.SavePointOfInterestCategoriesAsync(new List<PointOfInterestCategory> { Category("park", false), Category("shop", true) });
            Server["GetPointOfInterestCategoriesAsync"] = args => Task.FromResult<IList<PointOfInterestCategory>>(new List<PointOfInterestCategory>
            {
                Category("park", true), Category("shop", false), Category("cafe", false)
            });

            // Expected after the sync: park keeps false and shop keeps true, whatever the server
            // sends, while the new cafe starts on.
            await pointOfInterestService.SyncPointOfInterestCategoriesWithServerAsyc();
            var stored = await pointOfInterestService.GetPointOfInterestCategoriesAsync();
            Assert.Equal(new[] { "park:False", "shop:True", "cafe:True" }, stored.Select(c => c.Id + ":" + c.IsUseForFilter));
            // The green value of 0.5 set by Category survives the round trip through the store.
            Assert.Equal(0.5f, stored.First().Color.Green);

            // The filter loads on the UI thread's context; a plain context stands in for it here.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var filter = new PointOfInterestFilterSettingViewModel(pointOfInterestService);
            await filter.LoadPointOfInterestCategoriesAsync();
            // Turning select-all off is expected to turn every switch off, and then only cafe is
            // switched back on.
            filter.SelectAll = false;
            filter.PointOfInterestCategories.Single(c => c.Id == "cafe").IsUseForFilter = true;
            await filter.SavePointOfInterestCategoriesAsync();

            IList<string> excluded = null;
            // Captures the second argument, the list of ids to leave out, that the service passes
            // to the REST call.
            Server["GetPointOfInterestsAsync"] = args =>
            {
                excluded = (IList<string>)args[1];
                return Task.FromResult<IList<PointOfInterest>>(new List<PointOfInterest>());
            };
            await pointOfInterestService.GetPointOfInterestsAsync();
            // Only park and shop have their switches off, so they are the ones excluded; sorting
            // makes the check independent of list order.
            Assert.Equal(new[] { "park", "shop" }, excluded.OrderBy(id => id));
        }

        private static VillageWebServiceResult VillageResult(string id, string name)
        {
            // Coordinates arrive as text, and the Landsbylift value ends with the village id, as
            // the user test checks for v-2.
            return new VillageWebServiceResult { Success = true, Id = id, Name = name, Latitude = "55.1", Longitude = "9.2", Landsbylift = "https://lift.example/" + id };
        }

        private static NearbyVillage Nearby(Guid id, bool isInclude, Guid currentVillageId)
        {
            // The "N" format gives 32 hex digits without hyphens, and the name takes the first
            // six.
            return new NearbyVillage { Id = id, IsInclude = isInclude, Name = id.ToString("N").Substring(0, 6), CurrentVillageId = currentVillageId };
        }

        private static PointOfInterestCategory Category(string id, bool isUseForFilter)
        {
            // Every category gets the same color, with green at 0.5, which the sync test reads
            // back.
            return new PointOfInterestCategory { Id = id, Name = id, IsUseForFilter = isUseForFilter, Color = new RGBAColor { Red = 1, Green = 0.5f, Blue = 0 } };
        }

        /// <summary>
        /// An interface whose every call is answered by one function of the method's name.
        /// </summary>
        public class Fake<T> : DispatchProxy where T : class
        {
            /// <summary>
            /// Set by Create right after the proxy is built, and null before that.
            /// </summary>
            private Func<string, object[], object> answer;

            public static T Create(Func<string, object[], object> answer)
            {
                // DispatchProxy builds a runtime type that implements T and derives from Fake<T>,
                // so the cast goes through object because T and Fake<T> are unrelated at compile
                // time.
                var proxy = Create<T, Fake<T>>();
                ((Fake<T>)(object)proxy).answer = answer;
                return proxy;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Only the method name is passed on, so overloads share one answer, and the
                // returned object must match the method's return type, for example a Task for
                // async methods.
                return answer(targetMethod.Name, args);
            }
        }
    }
}

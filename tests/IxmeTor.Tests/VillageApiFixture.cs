using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IxmeTor.Core;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace IxmeTor.Tests
{
    /// <summary>
    /// Starts the village API replacement once on a free 127.0.0.1 port and points RestService and the link
    /// service address at it before either is first read.
    /// </summary>
    public class VillageApiFixture : IAsyncLifetime
    {
        private WebApplication app;

        public string BaseUrl { get; private set; }

        public async Task InitializeAsync()
        {
            app = VillageApi.Program.Build(new[] { "--urls", "http://127.0.0.1:0" }, Path.Combine(AppContext.BaseDirectory, "villagedata.json"));
            await app.StartAsync();
            BaseUrl = app.Urls.First();
            Environment.SetEnvironmentVariable("IXMETOR_API_URL", BaseUrl);
            Environment.SetEnvironmentVariable("IXMETOR_LINK_API_URL", BaseUrl + "/v1/url");
        }

        public async Task DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }

        /// <summary>
        /// A RestService logged in as its own device, which has chosen the named village (none for null).
        /// </summary>
        public async Task<RestService> SignInAsync(string mobileDeviceId, string villageName = "Toftlund")
        {
            var rest = new RestService();
            var user = new User { MobileDeviceId = mobileDeviceId, DeviceToken = "token-" + mobileDeviceId, DeviceOS = "Android" };
            user.DeviceId = (await rest.LoginAsync(user)).DeviceId;
            if (villageName != null)
            {
                Assert.True((await rest.UpdateUserAsync(user, await VillageAsync(rest, villageName))).Success);
            }
            return rest;
        }

        public static async Task<Village> VillageAsync(IRestService rest, string name)
        {
            return (await rest.GetVillagesAsync()).Single(v => v.Name == name);
        }
    }

    [CollectionDefinition("VillageApi")]
    public class VillageApiCollection : ICollectionFixture<VillageApiFixture>
    {
    }
}

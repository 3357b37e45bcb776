/*
 * Checks what RestService does around its session: login and the cookie it keeps, the village
 * choice, and calls that need a session but no village content, such as weather, banner, terms and
 * the link service. The first test logs in by hand so it can inspect the raw login answer, while
 * the others use the fixture's SignInAsync, with null where no village should be chosen. Each
 * RestService instance holds its own session, so a fresh instance is used wherever a call is
 * expected to be refused.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Flurl.Http;
using IxmeTor.Core;
using Xunit;

namespace IxmeTor.Tests
{
    /// <summary>
    /// The login and its session, the village choice and the village-wide answers, through RestService
    /// against the village API replacement.
    /// </summary>
    [Collection("VillageApi")]
    public class VillageApiSessionTests
    {
        private readonly VillageApiFixture api;

        public VillageApiSessionTests(VillageApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public async Task LoginSessionReachesServerAndKeepsTheChosenVillage()
        {
            var rest = new RestService();
            var user = new User { MobileDeviceId = "session-device", DeviceToken = "t1", DeviceOS = "Android" };
            var login = await rest.LoginAsync(user);
            Assert.True(login.Success);
            Assert.False(string.IsNullOrEmpty(login.DeviceId));
            // A device seen for the first time has no village yet.
            Assert.Null(login.Village);
            // After login, the session cookie is held by this RestService instance.
            Assert.True(rest.CheckCookieAuthen());

            var villages = await rest.GetVillagesAsync();
            Assert.Equal(new[] { "Agerskov", "Bevtoft", "Løgumkloster", "Toftlund" }, villages.Select(v => v.Name));
            var update = await rest.UpdateUserAsync(user, villages.Single(v => v.Name == "Bevtoft"));
            Assert.True(update.Success);
            Assert.Equal("55.196", update.Village.Latitude);
            Assert.Equal("www.landsbylift.example/bevtoft", update.Village.Landsbylift);

            // Each RestService holds its own session: another device sees its own village's news.
            var other = await api.SignInAsync("session-other-device", "Agerskov");
            Assert.All(await rest.GetNewsListAsync(0, 10), n => Assert.Equal("Bevtoft", n.VillageName));
            Assert.All(await other.GetNewsListAsync(0, 10), n => Assert.Equal("Agerskov", n.VillageName));

            // A new RestService logging in with the same User gets the same DeviceId and the
            // village chosen earlier, so the server keeps that choice per device across sessions.
            var again = await new RestService().LoginAsync(user);
            Assert.Equal(login.DeviceId, again.DeviceId);
            Assert.Equal("Bevtoft", again.Village.Name);
        }

        [Fact]
        public async Task CallsWithoutSessionAreRefused()
        {
            var rest = new RestService();
            // Without a session, the village call fails with HTTP 401, raised as
            // FlurlHttpException.
            var error = await Assert.ThrowsAsync<FlurlHttpException>(() => rest.GetVillagesAsync());
            Assert.Equal(HttpStatusCode.Unauthorized, error.Call.HttpStatus);
            // The unread count returns 0 instead of throwing, so callers get a number even without
            // a session.
            Assert.Equal(0, await rest.GetTotalUnreadNotificationsAsync());
            Assert.False(rest.CheckCookieAuthen());
        }

        [Fact]
        public async Task WeatherIsThatOfTheNearestVillageInTheAskedLanguage()
        {
            var rest = await api.SignInAsync("weather-device", null);
            // The coordinates select the nearest village's weather; "de" gives the German
            // description.
            var weather = await rest.GetWeatherByApiAsync(55.13f, 9.12f, "de");
            Assert.Equal("Bewölkt", weather.WeatherDescription);
            // Temperture is the model's own spelling.
            Assert.Equal(3f, weather.Temperture);
        }

        [Fact]
        public async Task BannerImageNeedsTheSession()
        {
            var rest = await api.SignInAsync("banner-device", null);
            var banner = await rest.GetBannerAsync("da");
            Assert.Equal("http://www.landsbylift.example/da", banner.LinkToBanner);
            Assert.StartsWith(api.BaseUrl, banner.ImageUrl);
            // Downloaded with the session cookie, then only the first four bytes are checked.
            var image = await rest.DownloadImageFromAuthorizedUrl(banner.ImageUrl);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.Take(4));
            // A new RestService has no cookie, so the same URL is refused.
            await Assert.ThrowsAsync<FlurlHttpException>(() => new RestService().DownloadImageFromAuthorizedUrl(banner.ImageUrl));
        }

        [Fact]
        public async Task TermsDownloadLinkAndNearbyVillages()
        {
            var rest = await api.SignInAsync("settings-device");
            Assert.StartsWith("Betaling sker med kort", await rest.GetSignupPaymentTermsAndConditionsAsync("da"));
            Assert.Equal("https://play.google.com/store/apps/details?id=dk.ixmetor", await rest.GetDownloadAppLinkUrlAsync());

            var toftlund = await VillageApiFixture.VillageAsync(rest, "Toftlund");
            var nearby = await rest.GetNearbyVillagesSettingAsync("en", toftlund.Id);
            Assert.Equal(new[] { "Agerskov", "Bevtoft" }, nearby.Select(v => v.Name));
            // Village.Id is a string while CurrentVillageId is a Guid, hence the parse before
            // comparing.
            Assert.All(nearby, v => Assert.Equal(Guid.Parse(toftlund.Id), v.CurrentVillageId));
            Assert.All(nearby, v => Assert.True(v.IsInclude));
        }

        [Fact]
        public async Task LinkServiceAnswersTheSharedLink()
        {
            var rest = await api.SignInAsync("link-device", null);
            // The fixture points the link service address at the local server; the answer carries
            // the same event id that the content tests use for the dinner event.
            var link = await rest.GetDeepLinkInfo(WebServiceConfigurations.BranchIOWebApiDomainUrl + "?url=https://links.example/dinner&branch_key=key_test");
            Assert.Equal("a79c0271-fdac-41eb-bd8a-40e9ab02b4f0", link.EventId);
            Assert.Null(link.NewsId);
            Assert.Equal("en", link.Language);
            Assert.Equal("11bf2d88-ed7b-4e73-a527-308a67f6a11e", link.SharedVillageId);
            // Resolving the lights link returns the URL that the news detail test sees as that
            // item's app link.
            Assert.Equal("https://links.example/lights",
                await rest.GetBranchLinkFromIdentityId(WebServiceConfigurations.BranchIOWebApiDomainUrl + "?url=https://links.example/lights&branch_key=key_test"));
        }
    }
}

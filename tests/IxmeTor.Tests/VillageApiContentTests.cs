/*
 * Exercises the content calls of RestService against a locally started village server: news lists,
 * detail and posting, video checks, notifications and their read state, points of interest with
 * categories, and events with signups. Each test gets its RestService from the shared collection
 * fixture, which logs a device in and by default chooses Toftlund, so the asserted lists are that
 * village's data unless a test names another village or none. Server state lasts for the whole
 * collection, so the test that posts news does so in Løgumkloster, whose feed no other test here
 * reads. Lookups by Guid.Empty check that unknown ids come back as null rather than as exceptions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxmeTor.Core;
using Xunit;

namespace IxmeTor.Tests
{
    /// <summary>
    /// News, notifications, points of interest and events of the session's village, through RestService
    /// against the village API replacement. Each test that changes server state uses its own device.
    /// </summary>
    [Collection("VillageApi")]
    public class VillageApiContentTests
    {
        /// <summary>
        /// Used both for the detail check and for the refused signup, where the server reports 4
        /// seats left for this event, so asking for 5 fails.
        /// </summary>
        private const string DinnerEventId = "a79c0271-fdac-41eb-bd8a-40e9ab02b4f0";
        /// <summary>
        /// Passing this category id as an exclusion drops the first point, so the unfiltered list
        /// of three shrinks to two.
        /// </summary>
        private const string ShopsCategoryId = "4fe70c06-5ff8-4855-a49c-f1ae0b80c97b";
        /// <summary>
        /// Supplied by xUnit from the VillageApi collection fixture, so every test here talks to
        /// the same server instance and base address.
        /// </summary>
        private readonly VillageApiFixture api;

        public VillageApiContentTests(VillageApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public async Task NewsAreTheVillagesNewestFirstPlusTheAskedNearbyVillages()
        {
            var rest = await api.SignInAsync("news-device");
            var news = await rest.GetNewsListAsync(0, 10);
            Assert.Equal(new[] { "Handball match on video", "Christmas lights on the square", "Lost cat" }, news.Select(n => n.Headline));
            // The call (1, 1) must return the item at position 1 of the (0, 10) list, so both
            // calls select windows of the same newest-first order.
            Assert.Equal(news[1].Headline, (await rest.GetNewsListAsync(1, 1)).Single().Headline);
            Assert.Equal(VideoType.YouTube, news[0].VideoType);

            var agerskov = await VillageApiFixture.VillageAsync(rest, "Agerskov");
            // With the include flag and Agerskov's id, Agerskov's item is merged into Toftlund's
            // by the same ordering: the result reads Toftlund, Agerskov, Toftlund, Toftlund, not
            // Toftlund's three followed by Agerskov's one.
            var withNearby = await rest.GetNewsListIncludeClusterAsync(0, 10, true, agerskov.Id);
            Assert.Equal(new[] { "Toftlund", "Agerskov", "Toftlund", "Toftlund" }, withNearby.Select(n => n.VillageName));
        }

        [Fact]
        public async Task NewsDetailOrNullWhenUnknown()
        {
            var rest = await api.SignInAsync("news-detail-device");
            // The same news item that the first notification points to in the read test, so both
            // tests rely on one record.
            var news = await rest.GetNewsDetailAsync("b2aa4e65-eec5-4985-afa6-bf8b7f1538ba");
            Assert.Equal("Christmas lights on the square", news.Headline);
            Assert.True(news.IsOfficialNews);
            Assert.Equal("Tønder Kommune", news.MunicipalityName);
            Assert.Equal("https://links.example/lights", news.DefaultLinkToApp);
            Assert.Null(await rest.GetNewsDetailAsync(Guid.Empty.ToString()));
        }

        [Fact]
        public async Task PostedNewsIsCheckedAndStoredForTheVillage()
        {
            // Chooses a village that no other test here reads, so the new item becomes that feed's
            // newest and the Toftlund lists above are unaffected.
            var rest = await api.SignInAsync("post-news-device", "Løgumkloster");
            // Arbitrary bytes, sent as base64 and compared byte for byte after download, so any
            // encoding change on either side fails the test.
            var picture = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            // The video link has no scheme, yet it is accepted and later classified as Vimeo.
            var accepted = await rest.SaveNewsAsync(new News
            {
                Headline = "Flea market", Author = "Karen", Detail = "Sunday in the abbey garden.",
                VideoUrl = "vimeo.com/76979871", NewsImage = Convert.ToBase64String(picture)
            });
            Assert.True(accepted.Success);
            var stored = (await rest.GetNewsListAsync(0, 1)).Single();
            Assert.Equal("Flea market", stored.Headline);
            Assert.Equal(VideoType.Vimeo, stored.VideoType);
            // Fetches the picture through the image URL the server put on the stored item.
            Assert.Equal(picture, await rest.DownloadImageFromUrl(stored.ImageUrl));

            // A whitespace-only headline counts as missing, and a link on a host other than
            // YouTube or Vimeo is rejected, so one request yields two errors.
            var refused = await rest.SaveNewsAsync(new News { Headline = " ", Author = "Karen", Detail = "x", VideoUrl = "www.example.com/clip" });
            Assert.False(refused.Success);
            // Sequence equality, so the errors must come back in this property order.
            Assert.Equal(new[] { "Headline", "VideoUrl" }, refused.Errors.Select(e => e.PropertyName));
            Assert.Equal("Headline is required.", refused.Errors[0].ErrorMessage);
        }

        [Fact]
        public async Task VideoCheckAcceptsYouTubeAndVimeoOnly()
        {
            // Null skips the village choice; the video check needs only the session.
            var rest = await api.SignInAsync("video-device", null);
            Assert.True(await rest.ValidateVideoUrl("https://youtu.be/M7lc1UVf-VE"));
            Assert.True(await rest.ValidateVideoUrl("https://vimeo.com/76979871"));
            Assert.False(await rest.ValidateVideoUrl("https://www.example.com/watch?v=1"));
        }

        [Fact]
        public async Task ReadingANotificationLowersTheUnreadCount()
        {
            var rest = await api.SignInAsync("notification-device");
            var notifications = await rest.GetNotificationsAsync(0, 10);
            // Each alert message is the notification's title and text joined by a newline.
            Assert.Equal(new[] { "Christmas lights\nThe lights go on Saturday at 16.", "Water off\nNo water on Kirkegade Tuesday 9-12." },
                notifications.Select(n => n.AlertMessage));
            // Both start unread; no other test uses this device, so nothing else can mark them
            // read first.
            Assert.Equal(2, await rest.GetTotalUnreadNotificationsAsync());

            // Fetching the detail is what marks the notification read; no separate call is made,
            // which is why the count then falls from 2 to 1.
            var read = await rest.GetNotificationDetailAsync(notifications[0].NotificationHistoryId);
            Assert.Equal("b2aa4e65-eec5-4985-afa6-bf8b7f1538ba", read.NewsId);
            Assert.True(read.IsRead);
            Assert.Equal(1, await rest.GetTotalUnreadNotificationsAsync());
            // The list shows the new read flag while keeping the read item first.
            Assert.True((await rest.GetNotificationsAsync(0, 1)).Single().IsRead);
            Assert.Null(await rest.GetNotificationDetailAsync(Guid.Empty.ToString()));
        }

        [Fact]
        public async Task PointsOfInterestLeaveOutExcludedCategories()
        {
            var rest = await api.SignInAsync("poi-device");
            var points = await rest.GetPointOfInterestsAsync("da", new string[0]);
            Assert.Equal(new[] { "Købmanden", "Kirken", "Hallen" }, points.Select(p => p.PointOfInterestName));
            // Exact float comparison, so the server's colour value must convert to exactly 0.9f.
            Assert.Equal(0.9f, points[0].POICategoryColor.Red);
            var withoutShops = await rest.GetPointOfInterestsAsync("da", new[] { ShopsCategoryId });
            Assert.Equal(new[] { "Kirken", "Hallen" }, withoutShops.Select(p => p.PointOfInterestName));
        }

        [Fact]
        public async Task PointDetailOrNullWhenUnknown()
        {
            var rest = await api.SignInAsync("poi-detail-device");
            var detail = await rest.GetPointOfInterestDetailAsync("ac8cf6b8-37b4-461a-8ed4-72b5d12592ee", "de");
            Assert.Equal("Dorfladen", detail.Name);
            Assert.Equal("Open every day 8-20.", detail.Detail);
            Assert.Equal("http://www.toftlund.example/shop", detail.Website);
            Assert.Equal("Toftlund", detail.VillageName);
            Assert.Null(await rest.GetPointOfInterestDetailAsync(Guid.Empty.ToString(), "de"));
        }

        [Fact]
        public async Task CategoriesInTheAskedLanguageWithColours()
        {
            var rest = await api.SignInAsync("category-device", null);
            var categories = await rest.GetPointOfInterestCategoriesAsync("de");
            Assert.Equal(new[] { "Geschäfte", "Sehenswürdigkeiten", "Sports" }, categories.Select(c => c.Name));
            Assert.Equal(0.9f, categories[2].Color.Blue);
        }

        [Fact]
        public async Task EventsAreTheVillagesPlusTheAskedNearbyVillages()
        {
            var rest = await api.SignInAsync("events-device");
            var events = await rest.GetEventsAsync("da", 0, 10);
            Assert.Equal(new[] { "Julefrokost", "Julemarked" }, events.Select(e => e.Name));
            Assert.True(events[1].IsOfficialEvent);

            var agerskov = await VillageApiFixture.VillageAsync(rest, "Agerskov");
            // With a limit of 2, Agerskov's concert sorts first and Julefrokost second, so
            // Julemarked falls outside the window.
            var withNearby = await rest.GetEventsIncludeClusterAsync("da", 0, 2, true, agerskov.Id);
            Assert.Equal(new[] { "Nytårskoncert", "Julefrokost" }, withNearby.Select(e => e.Name));
            Assert.Equal("Agerskov", withNearby[0].VillageName);
        }

        [Fact]
        public async Task EventDetailOrNullWhenUnknown()
        {
            var rest = await api.SignInAsync("event-detail-device");
            var detail = await rest.GetEventDetailAsync(DinnerEventId, "da");
            Assert.Equal("Julefrokost", detail.Name);
            Assert.Equal("Three courses at the village hall.", detail.Description);
            Assert.False(detail.IsFreeSignup);
            Assert.Equal(150m, detail.SignupPrice);
            // Compared as a raw integer, so the model carries the start as a number rather than as
            // a date type.
            Assert.Equal(1798135200000, detail.StartDate);
            Assert.Null(await rest.GetEventDetailAsync(Guid.Empty.ToString(), "da"));
        }

        [Fact]
        public async Task SignupIsCheckedAndStored()
        {
            var rest = await api.SignInAsync("signup-device");
            // A free event answered in English: success, a new signup id and no payment URL.
            var free = await rest.SignupEventAsync(Signup("346ebb82-42d8-4270-8b5a-d94961b75a89", "Ole", "ole@example.dk", 2), "en");
            Assert.True(free.Success);
            Assert.False(string.IsNullOrEmpty(free.SignupEventId));
            Assert.Null(free.PaymentUrl);

            // An empty name, an address without a domain and too many people give three errors,
            // and the language "da" makes their messages Danish.
            var refused = await rest.SignupEventAsync(Signup(DinnerEventId, "", "ole@", 5), "da");
            Assert.False(refused.Success);
            Assert.Equal(new[] { "ParticipantName", "ParticipantEmail", "NumberOfPeopleToSignup" }, refused.Errors.Select(e => e.PropertyName));
            Assert.Equal("Der er kun 4 pladser tilbage.", refused.Errors[2].ErrorMessage);
        }

        [Fact]
        public async Task PaidSignupAnswersAPaymentAddress()
        {
            var rest = await api.SignInAsync("paid-signup-device");
            var paid = await rest.SignupEventAsync(Signup("4822fa9d-fc17-4211-8c58-67cc4bbd18f3", "Eva", "eva@example.de", 3), "de");
            Assert.True(paid.Success);
            // The payment address is built from the server's base URL and the new signup id.
            Assert.Equal(api.BaseUrl + "/Payment/" + paid.SignupEventId, paid.PaymentUrl);
        }

        /// <summary>
        /// Fixes the phone number, so only the event, name, email and head count vary between
        /// tests.
        /// </summary>
        private static VillageEventSignup Signup(string eventId, string name, string email, int count)
        {
            return new VillageEventSignup
            {
                EventId = eventId, ParticipantName = name, ParticipantEmail = email, ParticipantPhoneNumber = "+45 12 34 56 78", NumberOfPeopleToSignup = count
            };
        }
    }
}

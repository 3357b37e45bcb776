/*
 * Unit tests for Core rules that run without the web API or a store: the signup form's validation
 * flags, pricing and loading state, the free-signup check, the point-of-interest filter's
 * select-all switch, link normalising on news and banners, news field lengths, the static email
 * and phone checks, and culture-driven string lookup. Most tests build a signup form through
 * SignupForm, which attaches an event detail with a chosen price and free flag. One test swaps in
 * a faked village service built with StoreTests.Fake. The culture test resets Strings.Culture
 * afterwards, but the pricing test leaves CurrentCulture set to en-GB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using IxmeTor.Core;
using IxmeTor.Localization;
using Xunit;

namespace IxmeTor.Tests
{
    /// <summary>
    /// Rules of the Core that need neither the web API nor a store.
    /// </summary>
    public class CoreRulesTests
    {
        /// <summary>
        /// villageService defaults to null, so tests that never send a signup need no service; the
        /// event id is fixed and only price and free flag vary.
        /// </summary>
        private static EventSignupEntryViewModel SignupForm(decimal? price, bool isFree, IVillageService villageService = null)
        {
            return new EventSignupEntryViewModel(villageService)
            {
                EventDetail = new VillageEventDetail { Id = "e1", SignupPrice = price, IsFreeSignup = isFree }
            };
        }

        [Fact]
        public void SignupFormFlagsFollowEachField()
        {
            // A price of 50 that is not free, so the total text depends on the count of people.
            var form = SignupForm(50m, false);
            var raised = new List<string>();
            // Collects every raised property name, so the test can check that a change notice for
            // the total text was sent.
            form.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // Each of the five values breaks a different rule: a blank name, an email without a
            // dotted domain, a phone number with letters, a count the test expects to be out of
            // range, and unaccepted terms.
            form.ParticipantName = "  ";
            form.ParticipantEmail = "anna@example";
            form.ParticipantPhoneNumber = "12ab";
            form.NumberOfPeopleToSignup = "11";
            form.AcceptTermsAndConditions = false;

            Assert.False(form.IsValidParticipantName);
            Assert.False(form.IsValidEmail);
            Assert.False(form.IsValidPhoneNumber);
            Assert.False(form.IsValidNumberOfPeople);
            Assert.False(form.IsValidAcceptTermsAndConditions);
            // Setting the count is expected to raise a notice for the total text as well as for
            // the count itself.
            Assert.Contains(EventSignupEntryViewModel.TotalAmountTextPropertyName, raised);
            // An invalid form sends nothing.
            Assert.Null(form.SignupVillageEventAsync());

            // Each replacement value fixes the matching flag, so all five flags should turn true
            // together.
            form.ParticipantName = "Anna";
            form.ParticipantEmail = "anna@example.dk";
            form.ParticipantPhoneNumber = "+45 12 34 56 78";
            form.NumberOfPeopleToSignup = "3";
            form.AcceptTermsAndConditions = true;

            Assert.True(form.IsValidParticipantName && form.IsValidEmail && form.IsValidPhoneNumber
                && form.IsValidNumberOfPeople && form.IsValidAcceptTermsAndConditions);
        }

        /// <summary>
        /// The test expects a failing service call to fault the returned task while still leaving
        /// IsLoading false afterwards.
        /// </summary>
        [Fact]
        public async Task ASignupThatFailsEndsTheLoading()
        {
            // The form builds its signup through the app's container.
            if (Cirrious.CrossCore.IoC.MvxSimpleIoCContainer.Instance == null)
            {
                // Initialize runs only when no container exists yet, so a container built earlier
                // in the same process is reused.
                Cirrious.CrossCore.IoC.MvxSimpleIoCContainer.Initialize();
            }
            // Every IVillageService call answers with a faulted task, which acts like a phone with
            // no network.
            var offline = StoreTests.Fake<IVillageService>.Create((name, args) => Task.FromException<SignupEventResultDto>(new HttpRequestException("offline")));
            // No price and flagged free, so the signup takes the free path.
            var form = SignupForm(null, true, offline);
            form.ParticipantName = "Anna";
            form.ParticipantEmail = "anna@example.dk";
            form.ParticipantPhoneNumber = "12345678";
            form.NumberOfPeopleToSignup = "2";
            form.AcceptTermsAndConditions = true;

            // A non-null task shows that the form judged itself valid and began a send.
            var signup = form.SignupVillageEventAsync();
            Assert.NotNull(signup);
            // ThrowsAnyAsync accepts the HttpRequestException itself or any exception that wraps
            // it.
            await Assert.ThrowsAnyAsync<Exception>(() => signup);
            Assert.False(form.IsLoading);
        }

        [Fact]
        public void SignupCountIsParsedFromTextAndPriced()
        {
            // Fixing en-GB pins the decimal separator to '.', so the expected text does not depend
            // on the machine's culture.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            var form = SignupForm(50m, false);

            // 3 people × 50 = 150, formatted with two decimals as "150.00 kr.".
            form.NumberOfPeopleToSignup = "3";
            Assert.Equal("150.00 kr.", form.TotalAmountText);

            // Text that is not a number counts as no people.
            form.NumberOfPeopleToSignup = "three";
            // Text that cannot be parsed counts as 0, so the total is 0 × 50 = "0.00 kr.".
            Assert.False(form.IsValidNumberOfPeople);
            Assert.Equal("0.00 kr.", form.TotalAmountText);
        }

        [Fact]
        public void OnlyAPaidEventWithAPriceIsNotFree()
        {
            // Priced and not flagged free means not free; flagged free stays free even with a
            // price; no price means free even when not flagged.
            Assert.False(SignupForm(50m, false).CheckIsFreeSigupEvent());
            Assert.True(SignupForm(50m, true).CheckIsFreeSigupEvent());
            Assert.True(SignupForm(null, false).CheckIsFreeSigupEvent());
        }

        [Fact]
        public void FilterSelectAllFollowsTheSwitches()
        {
            // A null service is enough here, because these steps never load or save.
            var filter = new PointOfInterestFilterSettingViewModel(null);
            var raised = new List<string>();
            filter.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            filter.PointOfInterestCategories = new List<PointOfInterestCategory>
            {
                new PointOfInterestCategory { Id = "a", IsUseForFilter = true },
                new PointOfInterestCategory { Id = "b", IsUseForFilter = false }
            };

            // One of the two switches is off, so the recomputed select-all comes out false.
            filter.SetSelectAllDependsOnDataList();
            Assert.False(filter.SelectAll);

            // Setting select-all to true pushes true into every category's switch.
            filter.SelectAll = true;
            Assert.All(filter.PointOfInterestCategories, c => Assert.True(c.IsUseForFilter));

            // One switch turned off clears select-all without touching the other switches.
            filter.PointOfInterestCategories[0].IsUseForFilter = false;
            // Cleared so that the next check sees only the notices raised by the recompute.
            raised.Clear();
            filter.SetSelectAllDependsOnDataList();
            Assert.False(filter.SelectAll);
            Assert.True(filter.PointOfInterestCategories[1].IsUseForFilter);
            // The recompute raises exactly one notice, for the select-all property, and nothing
            // for the categories.
            Assert.Equal(new[] { PointOfInterestFilterSettingViewModel.SelectAllProperyName }, raised);

            // Null only stores the value.
            filter.SelectAll = null;
            // Switch 0 stays off, which shows that setting null is not pushed into the categories.
            Assert.False(filter.PointOfInterestCategories[0].IsUseForFilter);
        }

        [Fact]
        public void LinksOfNewsAndBannerComeBackAsHttpAddresses()
        {
            // The image link has no scheme, the video link already uses https, and the thumbnail
            // is null.
            var news = new News { ImageUrl = "www.example.dk/a.png", VideoUrl = "https://youtu.be/x", VideoThumbnailUrl = null };
            var banner = new Banner { LinkToBanner = "example.dk", ImageUrl = "" };

            Assert.Equal("http://www.example.dk/a.png", news.ImageUrl);
            Assert.Equal("https://youtu.be/x", news.VideoUrl);
            Assert.Null(news.VideoThumbnailUrl);
            Assert.Equal("http://example.dk", banner.LinkToBanner);
            Assert.Equal("", banner.ImageUrl);
        }

        [Fact]
        public void NewsIsValidOnlyWithEveryFieldWithinItsLength()
        {
            // All three fields are short and not blank, so the news is valid.
            var news = new News { Headline = "Market", Author = "Anna", Detail = "Saturday" };
            Assert.True(news.IsValid());

            // One character over HeadlineMaxLength is enough to fail.
            news.Headline = new string('h', News.HeadlineMaxLength + 1);
            Assert.False(news.IsValid());
            news.Headline = "Market";
            // A whitespace-only author counts as blank and fails.
            news.Author = " ";
            Assert.False(news.IsValid());
            news.Author = "Anna";
            // Detail one character over DetailMaxLength fails.
            news.Detail = new string('d', News.DetailMaxLength + 1);
            Assert.False(news.IsValid());
        }

        [Fact]
        public void SignupEmailAndPhoneChecks()
        {
            // A local part of 40 characters plus the domain is expected to fail for length alone,
            // while the short address passes.
            Assert.True(VillageEventSignup.IsValidParticipantEmail("anna@example.dk"));
            Assert.False(VillageEventSignup.IsValidParticipantEmail("anna@example"));
            Assert.False(VillageEventSignup.IsValidParticipantEmail(new string('a', 40) + "@example.dk"));
            // A leading plus, spaces and hyphens are accepted around ten digits; letters fail, and
            // so does the fourteen-digit number.
            Assert.True(VillageEventSignup.IsValidParticipantPhoneNumber("+45 12-34-56-78"));
            Assert.False(VillageEventSignup.IsValidParticipantPhoneNumber("12ab5678"));
            Assert.False(VillageEventSignup.IsValidParticipantPhoneNumber("+45 1234 5678 9012"));
        }

        [Theory]
        [InlineData("en-GB", "Home")]
        [InlineData("da", "Hjem")]
        [InlineData("de", "Startseite")]
        public void StringsFollowTheAppLanguage(string culture, string homeTitle)
        {
            // Strings.Culture chooses the resource set that Strings.Home_Title reads from,
            // independent of the thread's culture.
            Strings.Culture = new CultureInfo(culture);
            try
            {
                Assert.Equal(homeTitle, Strings.Home_Title);
            }
            finally
            {
                // Reset in finally, so later tests see the default language even when the
                // assertion fails.
                Strings.Culture = null;
            }
        }
    }
}

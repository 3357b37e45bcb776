/*
 * Wraps a cookie-based HTTP API in async methods. Each method builds its URL from a base address
 * plus two path segments and any query parameters, sends a GET or POST through Flurl, and reads
 * the JSON reply into a model. LoginAsync must run first: it posts the device details and stores
 * the cookies from the reply in _cookies. SetCookiesToUrl then attaches those cookies to later
 * requests on this instance's own client. Most methods rethrow failures to the caller. A few
 * return zero, null or a failed result instead, and the detail lookups return null when the
 * reply's id is empty or equals Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Flurl.Http;
using Flurl;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections;

namespace IxmeTor.Core
{
    /// <summary>
    /// Holds one session per instance. Two RestService objects logged in as different devices keep
    /// separate cookie sets, because each has its own client and its own _cookies.
    /// </summary>
    public class RestService : IRestService
    {
        /// <summary>
        /// Read once, when the type is first used, so changing the IXMETOR_API_URL environment
        /// variable afterwards has no effect on a running process. The fallback applies only when
        /// the variable is absent.
        /// </summary>
        private static readonly string VillageApiUrl = Environment.GetEnvironmentVariable("IXMETOR_API_URL") ?? "https://api.app.villagehub.example";

        /// <summary>
        /// Null until LoginAsync has read a login reply. Each later login replaces the whole
        /// dictionary rather than merging into it. CheckCookieAuthen and SetCookiesToUrl both
        /// depend on this null-versus-set state.
        /// </summary>
        private IDictionary<string, Cookie> _cookies;

        /// <summary>
        /// This instance's own client. A FlurlRequest without one uses Flurl's shared client for the
        /// host, whose cookies every instance and every plain call to that host would share.
        /// </summary>
        private readonly IFlurlClient _client = new FlurlClient();

        /// <summary>
        /// Nothing is set up here, so a new instance starts with no session and its requests carry
        /// no saved cookies until LoginAsync completes.
        /// </summary>
        public RestService()
        {

        }

        /// <summary>
        /// Builds a cookie-enabled request on this instance's own client and attaches the saved
        /// session cookies when there are any. Before login the request goes out without cookies.
        /// </summary>
        private IFlurlRequest SetCookiesToUrl(string url)
        {
            var client = url.WithClient(_client)
                            .EnableCookies();
            // Null here means "not logged in yet", so the request is still built and sent, just
            // without session cookies.
            if (_cookies != null)
            {
                client.WithCookies(_cookies.Values);
            }
            return client;
        }

        /// <summary>
        /// Keeps the dictionary reference itself rather than copying its entries.
        /// </summary>
        private void SaveCookies(IDictionary<string, Cookie> cookies)
        {
            _cookies = cookies;
        }

        /// <summary>
        /// Lets a derived class read the current session cookies. It returns the same dictionary
        /// this class uses, or null before login.
        /// </summary>
        protected IDictionary<string, Cookie> GetCookies()
        {
            return _cookies;
        }

        /// <summary>
        /// Posts the device identifiers as a URL-encoded form and returns the parsed login reply.
        /// It uses a throwaway cookie-enabled client instead of _client, so the cookies it captures
        /// are exactly those set by this one response. Those cookies are then kept for all later
        /// calls through SaveCookies.
        /// </summary>
        public async Task<UserLoginWebServiceResult> LoginAsync(User user)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("IxmeTor")
                                    .AppendPathSegment("Authenticate");

                var postData = new
                {
                    DeviceId = user.DeviceId,
                    DeviceToken = user.DeviceToken,
                    DeviceUId = user.MobileDeviceId,
                    DeviceOS = user.DeviceOS
                };
                // The client is disposed when this block ends. Only its Cookies dictionary
                // outlives it, through _cookies.
                using (var client = new FlurlClient().EnableCookies())
                {
                    using (var httpResponseMessage = await url.WithClient(client).PostUrlEncodedAsync(postData))
                    using (var stream = await httpResponseMessage.Content.ReadAsStreamAsync())
                    {
                        // Parsing happens before SaveCookies. If the reply cannot be read, the
                        // exception leaves this method and the earlier session cookies stay in
                        // place.
                        var login = stream.ReadJsonFromStream<UserLoginWebServiceResult>();
                        // Cookies are stored whatever the login reply says. A rejected login still
                        // replaces _cookies, and CheckCookieAuthen will then report true.
                        SaveCookies(client.Cookies);
                        return login;
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }


        /// <summary>
        /// Fetches every village with the session cookies and returns them sorted by name. Null
        /// passes through unchanged.
        /// </summary>
        public async Task<IList<Village>> GetVillagesAsync()
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllVillagesQuery");

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<IList<Village>>();
                    if (result != null)
                    {
                        // OrderBy is stable and uses the default string comparer, so villages with
                        // equal names keep the server's order and a null name sorts first. For
                        // example, "Beta", "alpha", "Alpha" comes back as "alpha", "Alpha", "Beta"
                        // under an invariant or English culture. ToList makes the result a new
                        // List, not the deserialized instance.
                        result = result.OrderBy(x => x.Name).ToList();
                    }
                    return result;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
        }

        /// <summary>
        /// Sends the device identifiers and the chosen village as a URL-encoded form and
        /// deserializes the reply. A null village still sends the request, with an empty VillageId.
        /// </summary>
        public async Task<UpdateUserWebServiceResult> UpdateUserAsync(User user, Village village)
        {
            try
            {
                var url = VillageApiUrl
                                .AppendPathSegment("VillageCommand")
                                .AppendPathSegment("SubmitUpdateDeviceUserCommand");

                // Starting from an empty string means VillageId is always present in the form,
                // even when no village is given.
                var villageId = string.Empty;
                if (village != null)
                {
                    villageId = village.Id;
                }
                var postData = new
                {
                    DeviceId = user.DeviceId,
                    DeviceToken = user.DeviceToken,
                    DeviceOS = user.DeviceOS,
                    DeviceUId = user.MobileDeviceId,
                    VillageId = villageId
                };

                // ReceiveJson reads the body straight into the result type, with no null or id
                // checks like the query methods have.
                return await this.SetCookiesToUrl(url).PostUrlEncodedAsync(postData).ReceiveJson<UpdateUserWebServiceResult>();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns one page of news. Offset and limit go to the server unchanged, so any paging
        /// rules, such as whether offset counts items or pages, are the server's.
        /// </summary>
        public async Task<IList<News>> GetNewsListAsync(int offset, int limit)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllNewsQuery")
                                    .SetQueryParam("offset", offset)
                                    .SetQueryParam("limit", limit);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<IList<News>>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Same paging as GetNewsListAsync, plus two parameters that ask the server to also include
        /// news from the villages listed in nearbyVillagesId. The format of that list is left to
        /// the caller and the server.
        /// </summary>
        public async Task<IList<News>> GetNewsListIncludeClusterAsync(int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllNewsIncludeClusterQuery")
                                    .SetQueryParam("offset", offset)
                                    .SetQueryParam("limit", limit)
                                    .SetQueryParam("isIncludeNearbyVillage", isIncludeNearbyVillage)
                                    .SetQueryParam("nearbyVillagesId", nearbyVillagesId);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<IList<News>>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Fetches the banner for the given language code and returns whatever the reply
        /// deserializes to.
        /// </summary>
        public async Task<Banner> GetBannerAsync(string languageCode)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessBannerQuery")
                                    .SetQueryParam("language", languageCode);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<Banner>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Fetches an arbitrary absolute URL with the session cookies attached, for images that
        /// need a logged-in session. The address does not have to be under VillageApiUrl.
        /// </summary>
        public async Task<byte[]> DownloadImageFromAuthorizedUrl(string imageUrl)
        {
            try
            {

                return await this.SetCookiesToUrl(imageUrl).GetBytesAsync();

            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Looks up one news item by id. It returns null when the server answers with an item whose
        /// id is missing or equal to Guid.Empty, so callers only need to check for null.
        /// </summary>
        public async Task<News> GetNewsDetailAsync(string newsId)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessNewsDetailQuery")
                                    .SetQueryParam("newsId", newsId);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<News>();
                    // The comparison is an ordinal string match against Guid.Empty's lowercase,
                    // hyphenated form. A Guid.Empty id sent with braces or in upper case would not
                    // match and would be returned as a real item.
                    if (result != null && !string.IsNullOrEmpty(result.Id) && result.Id != Guid.Empty.ToString())
                    {
                        return result;
                    }
                    return null;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }

        }

        /// <summary>
        /// Uses Flurl's string extension instead of SetCookiesToUrl, so this instance's session
        /// cookies are not attached. Use it only for public images.
        /// </summary>
        public async Task<byte[]> DownloadImageFromUrl(string imageUrl)
        {
            try
            {

                return await imageUrl.GetBytesAsync();

            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns the unread notification count. It falls back to zero both when the reply is null
        /// and when any exception occurs, so a network error looks the same as having nothing
        /// unread.
        /// </summary>
        public async Task<int> GetTotalUnreadNotificationsAsync()
        {
            try
            {
                var numberUnreadNotification = 0;
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("GetTotalUnreadNotifications");

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {

                    var result = stream.ReadJsonFromStream<TotalUnreadNotificationsResult>();
                    if (result != null)
                    {
                        numberUnreadNotification = result.TotalUnreadNotifications;
                    }
                    return numberUnreadNotification;
                }
            }
            catch (Exception)
            {

                // Failures here are swallowed rather than rethrown, unlike most methods in this
                // class.
                return 0;
            }
        }

        /// <summary>
        /// Posts the news fields as a JSON body, unlike UpdateUserAsync, which sends a URL-encoded
        /// form. The reply is deserialized into the generic result type.
        /// </summary>
        public async Task<WebServiceResult> SaveNewsAsync(News news)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageCommand")
                                    .AppendPathSegment("SubmitCreateNewsFromMobileCommand");

                var postData = new
                {
                    Headline = news.Headline,
                    VideoUrl = news.VideoUrl,
                    Detail = news.Detail,
                    Author = news.Author,
                    NewsImage = news.NewsImage
                };

                return await this.SetCookiesToUrl(url).PostJsonAsync(postData).ReceiveJson<WebServiceResult>();
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Asks the server to check the video URL and returns the Success flag of its reply. The
        /// check itself happens on the server; this method only passes the URL as a query
        /// parameter.
        /// </summary>
        public async Task<bool> ValidateVideoUrl(string videoUrl)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessCheckVideo")
                                    .SetQueryParam("url", videoUrl);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {

                    var result = stream.ReadJsonFromStream<WebServiceResult>();
                    // Reads result.Success without a null check, so a null deserialization ends in
                    // the catch block and is rethrown.
                    if (result.Success)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Requests weather for a coordinate pair in the given language. Any failure returns null
        /// rather than throwing, so callers must treat null as "no weather available".
        /// </summary>
        public async Task<Weather> GetWeatherByApiAsync(float lat, float lon, string languageCode)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessWeather")
                                    .SetQueryParam("latitude", lat)
                                    .SetQueryParam("longitude", lon)
                                    .SetQueryParam("language", languageCode);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<Weather>();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns one page of notifications; offset and limit are passed to the server unchanged.
        /// </summary>
        public async Task<IList<Notification>> GetNotificationsAsync(int offset, int limit)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllNotificationsQuery")
                                    .SetQueryParam("offset", offset)
                                    .SetQueryParam("limit", limit);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<IList<Notification>>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Looks up one notification by its history id. It returns null when the reply's
        /// NotificationHistoryId is empty or equals Guid.Empty's string form, using the same
        /// ordinal check as the other detail lookups.
        /// </summary>
        public async Task<Notification> GetNotificationDetailAsync(string notificationHistoryId)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessNotificationDetailByNotificationHistoryIdQuery")
                                    .SetQueryParam("notificationHistoryId", notificationHistoryId);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<Notification>();
                    if (result != null && !string.IsNullOrEmpty(result.NotificationHistoryId) && result.NotificationHistoryId != Guid.Empty.ToString())
                    {
                        return result;
                    }
                    return null;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }

        }

        /// <summary>
        /// Uses POST with a JSON body even though it is a query endpoint, so that the list of
        /// excluded category ids travels in the body. Flurl serializes that list, and a null list
        /// goes to the serializer as null.
        /// </summary>
        public async Task<IList<PointOfInterest>> GetPointOfInterestsAsync(string languageCode, IList<string> excludePoiCategoryIds)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllPointOfInterestsQuery");

                var postData = new
                {
                    Language = languageCode,
                    ExcludePoiCategoryIds = excludePoiCategoryIds
                };

                // ReceiveStream hands back the raw body, which is then parsed with the same
                // ReadJsonFromStream helper that the GET methods use.
                using (var stream = await this.SetCookiesToUrl(url).PostJsonAsync(postData).ReceiveStream())
                {
                    return stream.ReadJsonFromStream<IList<PointOfInterest>>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Fetches one point of interest in the given language. It returns null when the reply's
        /// PointOfInterestId is missing or equals Guid.Empty's string form.
        /// </summary>
        public async Task<PointOfInterestDetail> GetPointOfInterestDetailAsync(string pointOfInterestId, string languageCode)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessPointOfInterestDetailQuery")
                                    .SetQueryParam("language", languageCode)
                                    .SetQueryParam("pointOfInterestId", pointOfInterestId);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<PointOfInterestDetail>();
                    if (result != null && !string.IsNullOrEmpty(result.PointOfInterestId) && result.PointOfInterestId != Guid.Empty.ToString())
                    {
                        return result;
                    }
                    return null;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }

        }

        /// <summary>
        /// Returns one page of events in the given language; the server applies offset and limit.
        /// </summary>
        public async Task<IList<VillageEvent>> GetEventsAsync(string languageCode, int offset, int limit)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllEventsQuery")
                                    .SetQueryParam("language", languageCode)
                                    .SetQueryParam("offset", offset)
                                    .SetQueryParam("limit", limit);


                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<IList<VillageEvent>>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Same paging as GetEventsAsync, with the nearby-village flag and id list added as query
        /// parameters, like GetNewsListIncludeClusterAsync.
        /// </summary>
        public async Task<IList<VillageEvent>> GetEventsIncludeClusterAsync(string languageCode, int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllEventsIncludeClusterQuery")
                                    .SetQueryParam("language", languageCode)
                                    .SetQueryParam("offset", offset)
                                    .SetQueryParam("limit", limit)
                                    .SetQueryParam("isIncludeNearbyVillage", isIncludeNearbyVillage)
                                    .SetQueryParam("nearbyVillagesId", nearbyVillagesId);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<IList<VillageEvent>>();
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Fetches one event's details. It returns null when the reply has an empty Id or one equal
        /// to Guid.Empty's string form.
        /// </summary>
        public async Task<VillageEventDetail> GetEventDetailAsync(string eventId, string languageCode)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessEventDetailQuery")
                                    .SetQueryParam("language", languageCode)
                                    .SetQueryParam("eventId", eventId);


                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<VillageEventDetail>();
                    if (result != null && !string.IsNullOrEmpty(result.Id) && result.Id != Guid.Empty.ToString())
                    {
                        return result;
                    }
                    return null;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns the point-of-interest categories, or null on any failure, so callers cannot tell
        /// an error apart from a null reply.
        /// </summary>
        public async Task<IList<PointOfInterestCategory>> GetPointOfInterestCategoriesAsync(string languageCode)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllPointOfInterestCategoriesQuery")
                                    .SetQueryParam("language", languageCode);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    return stream.ReadJsonFromStream<IList<PointOfInterestCategory>>();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the nearby villages, sorts them by name, and stamps each one with
        /// currentVillageId parsed as a Guid. Any failure returns null.
        /// </summary>
        public async Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsync(string languageCode, string currentVillageId)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageQuery")
                                    .AppendPathSegment("ProcessAllNearbyVillagesQuery")
                                    .SetQueryParam("language", languageCode)
                                    .SetQueryParam("currentVillageId", currentVillageId);

                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<IList<NearbyVillage>>();
                    if (result != null)
                    {
                        result = result.OrderBy(x => x.Name).ToList();
                        // The parse runs inside the loop, so it repeats for every item with the
                        // same input. When currentVillageId is not a valid Guid, for example "abc"
                        // or null, TryParse fails and each item keeps whatever CurrentVillageId
                        // the server sent.
                        for (int i = 0; i < result.Count; i++)
                        {
                            Guid villageId;
                            if (Guid.TryParse(currentVillageId, out villageId))
                            {
                                result.ElementAt(i).CurrentVillageId = villageId;
                            }
                        }
                    }
                    return result;

                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the signup fields plus the language as JSON. Any exception becomes a result with
        /// Success false, so callers only need to check that flag.
        /// </summary>
        public async Task<SignupEventWebServiceResult> SignupEventAsync(VillageEventSignup eventSignup, string languageCode)
        {
            try
            {
                var url = VillageApiUrl
                                    .AppendPathSegment("VillageCommand")
                                    .AppendPathSegment("SubmitCreateSignupEventWithGroupNameAndDescriptionInfoCommand");

                var postData = new
                {
                    ParticipantName = eventSignup.ParticipantName,
                    ParticipantEmail = eventSignup.ParticipantEmail,
                    ParticipantPhoneNumber = eventSignup.ParticipantPhoneNumber,
                    NumberOfPeopleToSignup = eventSignup.NumberOfPeopleToSignup,
                    EventId = eventSignup.EventId,
                    Language = languageCode,
                };

                return await this.SetCookiesToUrl(url).PostJsonAsync(postData).ReceiveJson<SignupEventWebServiceResult>();
            }
            catch (Exception)
            {
                // No message or reason is set here, so the cause of the failure is lost to the
                // caller.
                return new SignupEventWebServiceResult() { Success = false };
            }
        }

        /// <summary>
        /// Returns the app download link from the server, or an empty string when the reply's
        /// DownloadUrl is null or empty. It never returns null for a parsed reply.
        /// </summary>
        public async Task<string> GetDownloadAppLinkUrlAsync()
        {
            var url = string.Empty;

            try
            {
                var urlDownLoadLink = VillageApiUrl
                                               .AppendPathSegment("VillageQuery")
                                               .AppendPathSegment("ProcessDownlondURLQuery");
                using (var stream = await this.SetCookiesToUrl(urlDownLoadLink).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<DownloadAppLinkUrlResult>();
                    if (!string.IsNullOrEmpty(result.DownloadUrl))
                    {
                        url = result.DownloadUrl;
                    }
                    return url;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
        }

        /// <summary>
        /// Returns the signup payment terms text in the given language, or an empty string when the
        /// reply has none.
        /// </summary>
        public async Task<string> GetSignupPaymentTermsAndConditionsAsync(string languageCode)
        {
            var termsAndConditions = string.Empty;

            try
            {
                var url = VillageApiUrl
                                               .AppendPathSegment("VillageQuery")
                                               .AppendPathSegment("GetSignupPaymentTermAndCondition")
                                               .SetQueryParam("language", languageCode);
                using (var stream = await this.SetCookiesToUrl(url).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<SignupPaymentTermsAndConditionsResult>();
                    if (!string.IsNullOrEmpty(result.TermAndCondition))
                    {
                        termsAndConditions = result.TermAndCondition;
                    }
                    return termsAndConditions;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
        }

        /// <summary>
        /// Requests the given full URL with the session cookies and reads it as a deep-link reply,
        /// then returns only its url field. SharedVillageId is not copied here; GetDeepLinkInfo
        /// returns the full set of fields.
        /// </summary>
        public async Task<string> GetBranchLinkFromIdentityId(string urlWithIdentityId)
        {
            var link = string.Empty;

            try
            {
                using (var stream = await this.SetCookiesToUrl(urlWithIdentityId).GetStreamAsync())
                {
                    var result = stream.ReadJsonFromStream<IxmeTor.Core.WebServices.VillageApi.ServiceResults.DeepLinkResult>();
                    // The model is filled in but only its Url is returned. The other fields are
                    // discarded when the method returns.
                    IxmeTor.Core.Models.Village.DeepLink deepLink = new Models.Village.DeepLink();
                    deepLink.Language = result.data.language;
                    deepLink.NewsId = result.data.news_id;
                    deepLink.EventId = result.data.event_id;
                    deepLink.Url = result.data.url;
                    link = deepLink.Url;
                    return link;
                }
            }
            catch (Exception exception)
            {

                throw exception;
            }
        }


        /// <summary>
        /// Requests the given deep-link URL with the session cookies and maps the reply's data
        /// block onto a DeepLink model, including SharedVillageId. A reply without a data block
        /// throws on the first field access and is rethrown.
        /// </summary>
        public async Task<IxmeTor.Core.Models.Village.DeepLink> GetDeepLinkInfo(string branchUrl)
        {
            try
            {
                using (var rawDeepLink = await this.SetCookiesToUrl(branchUrl).GetStreamAsync())
                {
                    var result = rawDeepLink.ReadJsonFromStream<IxmeTor.Core.WebServices.VillageApi.ServiceResults.DeepLinkResult>();
                    IxmeTor.Core.Models.Village.DeepLink deepLink = new Models.Village.DeepLink()
                    {
                        Language = result.data.language,
                        NewsId = result.data.news_id,
                        EventId = result.data.event_id,
                        Url = result.data.url,
                        SharedVillageId = result.data.shared_village_id
                    };
                

                    return deepLink;
                }

            }
            catch (Exception exception)
            {

                throw exception;
            }
        }



        /// <summary>
        /// Reports only whether a login reply has been stored. It does not check whether the login
        /// succeeded or whether the cookies are still valid on the server.
        /// </summary>
        public bool CheckCookieAuthen()
        {
            if (this._cookies != null)
                return true;
            return false;
        }
    }
}

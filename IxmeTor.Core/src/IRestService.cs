namespace IxmeTor.Core
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using IxmeTor.Core.Models.Village;
    using IxmeTor.Core.WebServices.VillageApi.ServiceResults;

    /// <summary>
    /// Raw calls to the web API. The village service sits on top of these.
    /// </summary>
    public interface IRestService
    {
        /// <summary>
        /// Login with user
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        Task<UserLoginWebServiceResult> LoginAsync(User user);

        /// <summary>
        /// Get all villages
        /// </summary>
        /// <returns>List of villages</returns>
        Task<IList<Village>> GetVillagesAsync();

        /// <summary>
        /// Update user
        /// </summary>
        /// <param name="user"></param>
        /// <param name="village"></param>
        /// <returns></returns>
        Task<UpdateUserWebServiceResult> UpdateUserAsync(User user, Village village);

        /// <summary>
        /// Get news items
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="limit"></param>
        /// <returns></returns> 
        Task<IList<News>> GetNewsListAsync(int offset, int limit);

        /// <summary>
        /// Like GetNewsListAsync, but may also include news from the nearby villages listed by id.
        /// </summary>
        Task<IList<News>> GetNewsListIncludeClusterAsync(int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId);
        
        /// <summary>
        /// Get banner
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        Task<Banner> GetBannerAsync(string languageCode);

        /// <summary>
        /// Get banner image from authorized url
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        Task<byte[]> DownloadImageFromAuthorizedUrl(string imageUrl);

        /// <summary>
        /// Get news detail
        /// </summary>
        /// <param name="newsId"></param>
        /// <returns></returns>
        Task<News> GetNewsDetailAsync(string newsId);

        /// <summary>
        /// Get image from Url
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <returns></returns>
        Task<byte[]> DownloadImageFromUrl(string imageUrl);

        /// <summary>
        /// Get total unread notifications
        /// </summary>
        /// <returns></returns>
        Task<int> GetTotalUnreadNotificationsAsync();

        /// <summary>
        /// Save news
        /// </summary>
        /// <param name="news"></param>
        /// <returns></returns>
        Task<WebServiceResult> SaveNewsAsync(News news);

        /// <summary>
        /// Validate video url
        /// </summary>
        /// <param name="videoUrl"></param>
        /// <returns></returns>
        Task<bool> ValidateVideoUrl(string videoUrl);

        /// <summary>
        /// Get weather detail
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lon"></param>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        Task<Weather> GetWeatherByApiAsync(float lat, float lon, string languageCode);

        /// <summary>
        /// Get notifications
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        Task<IList<Notification>> GetNotificationsAsync(int offset, int limit);

        /// <summary>
        /// Get notification detail
        /// </summary>
        /// <param name="notificationHistoryId"></param>
        /// <returns></returns>
        Task<Notification> GetNotificationDetailAsync(string notificationHistoryId);

        /// <summary>
        /// Get list of point of interests.
        /// </summary>
        /// <param name="languageCode"></param>
        /// <param name="excludePoiCategoryIds"></param>
        /// <returns></returns>
        Task<IList<PointOfInterest>> GetPointOfInterestsAsync(string languageCode, IList<string> excludePoiCategoryIds);

        /// <summary>
        /// Get poi detail
        /// </summary>
        /// <param name="pointOfInterestId"></param>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        Task<PointOfInterestDetail> GetPointOfInterestDetailAsync(string pointOfInterestId, string languageCode);

        /// <summary>
        /// Events are paged by offset and limit, in the given language.
        /// </summary>
        Task<IList<VillageEvent>> GetEventsAsync(string languageCode, int offset, int limit);

        Task<IList<VillageEvent>> GetEventsIncludeClusterAsync(string languageCode, int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId);

        Task<VillageEventDetail> GetEventDetailAsync(string eventId, string languageCode);

        /// <summary>
        /// Get POI Category list
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        Task<IList<PointOfInterestCategory>> GetPointOfInterestCategoriesAsync(string languageCode);

        /// <summary>
        /// Sends a signup in the given language. Errors come back in the result, not as exceptions.
        /// </summary>
        Task<SignupEventWebServiceResult> SignupEventAsync(VillageEventSignup eventSignup, string languageCode);

        Task<string> GetDownloadAppLinkUrlAsync();

        Task<string> GetSignupPaymentTermsAndConditionsAsync(string languageCode);

        /// <summary>
        /// Get NearbyVillagesSetting
        /// </summary>
        /// <param name="languageCode">Language Code</param>
        /// <returns>List of NearbyVillages</returns>
        Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsync(string languageCode, string currentVillageId);

        /// <summary>
        /// Get deep link info from branch.io
        /// </summary>
        /// <param name="branchUrl">url short.app.link</param>
        /// <returns></returns>
        Task<DeepLink> GetDeepLinkInfo(string branchUrl);

        /// <summary>
        /// Turns an identity link into the shared branch link.
        /// </summary>
        Task<string> GetBranchLinkFromIdentityId(string urlWithIdentityId);

        /// <summary>
        /// Check exists Cookie
        /// </summary>
        /// <returns></returns>
        bool CheckCookieAuthen();
    }
}

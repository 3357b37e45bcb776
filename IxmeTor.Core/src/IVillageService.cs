namespace IxmeTor.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using IxmeTor.Core.Models.Village;
    using IxmeTor.Core.WebServices.VillageApi.ServiceResults;

    /// <summary>
    /// Village's Service.
    /// </summary>
    public interface IVillageService
    {
        /// <summary>
        /// Get chosen/current's village
        /// </summary>
        /// <returns></returns>
        Village GetCurrentVillage();

        /// <summary>
        /// Save current village
        /// </summary>
        /// <param name="village"></param>
        void SaveCurrentVillageAsync(Village village);

        /// <summary>
        /// Clear all current village and village data
        /// </summary>
        /// <returns></returns>
        Task ClearCurrentVillageAsync();

        /// <summary>
        /// Get list of villages
        /// </summary>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns>List of villages</returns>
        Task<IList<Village>> GetVillagesAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get weather
        /// </summary>
        /// <param name="village"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<Weather> GetWeatherForVillageAsync(Village village, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// News is paged by offset and limit for the current village.
        /// </summary>
        Task<IList<News>> GetNewsListAsync(int offset, int limit, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Like GetNewsListAsync, but may also add news from the nearby villages listed by id.
        /// </summary>
        Task<IList<News>> GetNewsListIncludeClusterAsync(int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get banner for current village
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<Banner> GetBannerAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get image from an authorized URL
        /// </summary>
        /// <param name="bannerImageUrl"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<byte[]> DownloadImageFromAuthorizedUrl(string bannerImageUrl, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get news detail
        /// </summary>
        /// <param name="newsId"></param>
        /// <returns></returns>
        Task<News> GetNewsDetailAsync(string newsId, string fromNotificationHistoryId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get image from Url
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<byte[]> DownloadImageFromUrl(string imageUrl, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// save news
        /// </summary>
        /// <param name="news"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<bool> SaveNewsAsync(News news, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Validate video url
        /// </summary>
        /// <param name="videoUrl"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<bool> ValidateVideoUrl(string videoUrl, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get the notification list
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="limit"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IList<Notification>> GetNotificationListAsync(int offset, int limit, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get a notification detail
        /// </summary>
        /// <param name="notificationHistoryId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<Notification> GetNotificationDetailAsync(string notificationHistoryId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update current village from webservice result
        /// </summary>
        /// <param name="village"></param>
        /// <param name="villageWebServiceResult"></param>
        void UpdateVillageFromVillageWebServiceResult(Village village, VillageWebServiceResult villageWebServiceResult);

        /// <summary>
        /// Get events.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="limit"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IList<VillageEvent>> GetEventsAsync(int offset, int limit, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Like GetEventsAsync, but may also add events from the nearby villages listed by id.
        /// </summary>
        Task<IList<VillageEvent>> GetEventsIncludeClusterAsync(int offset, int limit, bool isIncludeNearbyVillage, string nearbyVillagesId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get event detail
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="language"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<VillageEventDetail> GetEventDetailAsync(string eventId, string language = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Signup village event.
        /// </summary>
        /// <param name="villageEventSignup"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<SignupEventResultDto> SignupVillageEventAsync(VillageEventSignup villageEventSignup, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns the app download link. Callers treat null or empty as no link.
        /// </summary>
        Task<string> GetDownloadAppLinkUrlAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        ///  Get deep link information from Branch.io
        /// </summary>
        /// <param name="BranchUrl"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<DeepLink> GetDeepLinkInfo(string BranchUrl, CancellationToken cancellationToken = default(CancellationToken));


        /// <summary>
        /// Turns an identity link into the shared branch link.
        /// </summary>
        Task<string> GetBranchLinkFromIdentityId(string urlWithIdentityId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// check if there is a cookie file in device
        /// </summary>
        /// <returns></returns>
        bool CheckCookieAuthen();
    }
}

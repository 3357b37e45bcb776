namespace IxmeTor.Core
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// NearbyVillage's Service
    /// </summary>
    public interface INearbyVillageService
    {
        /// <summary>
        /// Get NearbyVillageSetting
        /// </summary>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns>NearbyVillagesSetting</returns>
        Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get NearbyVillageSetting as A string
        /// </summary>
        /// <returns>NearbyVillagesSetting as A string</returns>
        Task<string> GetNearbyVillagesSettingAsString();

        /// <summary>
        /// Sync NearbyVillageSettting with the Server
        /// </summary>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns></returns>
        Task SyncNearbyVillagesSettingWithServerAsyc(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Save NearbyVillagesSetting
        /// </summary>
        /// <param name="nearbyVillagesSetting">Json array for the List of Village</param>
        /// <returns></returns>
        Task SaveNearbyVillagesSetting(IList<NearbyVillage> nearbyVillagesSetting);

        /// <summary>
        /// Get NearbyVillagesSettingFromServer
        /// </summary>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns>NearbyVillagesSetting</returns>
        Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsyncFromServer(CancellationToken cancellationToken = default(CancellationToken));
    }
}

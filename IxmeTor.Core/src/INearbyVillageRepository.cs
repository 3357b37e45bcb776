namespace IxmeTor.Core
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// NearbyVillage's Repository
    /// </summary>
    public interface INearbyVillageRepository
    {
        /// <summary>
        /// Get NearbyVillagesSetting from SQLite
        /// </summary>
        /// <param name="currenVillageId"></param>
        /// <returns></returns>
        Task<IList<NearbyVillage>> GetNearbyVillagesSettingAsync(Guid currenVillageId);

        /// <summary>
        /// Save NearbyVillagesSetting
        /// </summary>
        /// <param name="nearbyVillagesSetting"></param>
        /// <returns></returns>
        Task SaveNearbyVillagesSettingAsync(IList<NearbyVillage> nearbyVillagesSetting);

        /// <summary>
        /// Clear all Nearby villages
        /// </summary>
        /// <param name="CurrentVillageId"></param>
        /// <returns></returns>
        Task ClearNearbyVillagesSettingAsync(Guid CurrentVillageId);
    }
}

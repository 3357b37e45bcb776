namespace IxmeTor.Core
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// PointOfInterest's Service
    /// </summary>
    public interface IPointOfInterestService
    {
        /// <summary>
        /// Get all point of interests that are in the current vilage        
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IList<PointOfInterest>> GetPointOfInterestsAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get point of interest detail
        /// </summary>
        /// <param name="pointOfInterestId">Id of point of interest</param>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns>Point of interest detail</returns>
        Task<PointOfInterestDetail> GetPointOfInterestDetailAsync(string pointOfInterestId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sync point of interest categories with server.
        /// </summary>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns></returns>
        Task SyncPointOfInterestCategoriesWithServerAsyc(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get all PointOfInterestCategories from local database.
        /// </summary>
        /// <param name="cancellationToken">Cancellation</param>
        /// <returns></returns>
        Task<IList<PointOfInterestCategory>> GetPointOfInterestCategoriesAsync(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Stores the given categories in the local database.
        /// </summary>
        Task SavePointOfInterestCategoriesAsync(IList<PointOfInterestCategory> pointOfInterestCategories, CancellationToken cancellationToken = default(CancellationToken));
    }
}

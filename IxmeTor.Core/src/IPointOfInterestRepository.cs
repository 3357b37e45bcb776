namespace IxmeTor.Core
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// PointOfInterest's Repository
    /// </summary>
    public interface IPointOfInterestRepository
    {
        /// <summary>
        /// Get list of all PointOfInterestCategories from local database.
        /// </summary>
        /// <returns></returns>
        Task<IList<PointOfInterestCategory>> GetPointOfInterestCategoriesAsync();

        /// <summary>
        /// Removes all stored categories, usually before saving a fresh list.
        /// </summary>
        Task ClearPointOfInterestCategoriesAsync();

        /// <summary>        
        /// Save all PointOfInterestCategories to local database.
        /// </summary>
        /// <param name="pointOfInterestCategories"></param>
        /// <returns></returns>
        Task SavePointOfInterestCategoriesAsync(IList<PointOfInterestCategory> pointOfInterestCategories);
    }
}

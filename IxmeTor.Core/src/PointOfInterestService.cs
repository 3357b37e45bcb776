/*
 * Combines the locally stored point-of-interest categories with REST calls made in the current
 * language. When points are fetched, categories whose filter switch is off are sent as excluded
 * ids. The sync takes the server's category list, copies each known category's switch onto it and
 * saves it in place of the stored one. Details and stored categories are passed straight through
 * from the REST service and the repository. Saving clears the stored categories before writing the
 * new list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    /// <summary>
    /// Points come from the server without the categories switched off in the local filter.
    /// </summary>
    public class PointOfInterestService : IPointOfInterestService
    {
        private readonly IPointOfInterestRepository pointOfInterestRepository;
        private readonly IRestService restService;
        private readonly ISettingService settingService;

        public PointOfInterestService(IPointOfInterestRepository pointOfInterestRepository, IRestService restService, ISettingService settingService)
        {
            this.pointOfInterestRepository = pointOfInterestRepository;
            this.restService = restService;
            this.settingService = settingService;
        }

        public async Task<IList<PointOfInterest>> GetPointOfInterestsAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null result from the repository becomes an empty list, so with nothing stored no
            // category is excluded.
            var categories = await this.pointOfInterestRepository.GetPointOfInterestCategoriesAsync() ?? new List<PointOfInterestCategory>();
            // For example, stored categories 1 (on) and 2 (off) give the exclusion list [2].
            var excludePoiCategoryIds = categories.Where(x => !x.IsUseForFilter).Select(x => x.Id).ToList();
            return await this.restService.GetPointOfInterestsAsync(this.settingService.GetCurrentLanguageCodeString(), excludePoiCategoryIds);
        }

        public Task<PointOfInterestDetail> GetPointOfInterestDetailAsync(string pointOfInterestId, CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.restService.GetPointOfInterestDetailAsync(pointOfInterestId, this.settingService.GetCurrentLanguageCodeString());
        }

        /// <summary>
        /// A known category keeps its filter switch and a new one starts switched on; when the
        /// server gives nothing, the stored categories stay.
        /// </summary>
        public async Task SyncPointOfInterestCategoriesWithServerAsyc(CancellationToken cancellationToken = default(CancellationToken))
        {
            var serverCategories = await this.restService.GetPointOfInterestCategoriesAsync(this.settingService.GetCurrentLanguageCodeString());
            if (serverCategories == null)
            {
                return;
            }

            // With no local categories, every server category counts as new and is switched on.
            var localCategories = await this.pointOfInterestRepository.GetPointOfInterestCategoriesAsync() ?? new List<PointOfInterestCategory>();
            foreach (var category in serverCategories)
            {
                // Matching is by Id only; for example, local {1: off} with server {1, 2} gives 1
                // off and 2 on.
                var known = localCategories.FirstOrDefault(x => x.Id == category.Id);
                category.IsUseForFilter = known == null || known.IsUseForFilter;
            }

            // Saved through SavePointOfInterestCategoriesAsync, which clears first, so local
            // categories missing from the server's list are not written back.
            await SavePointOfInterestCategoriesAsync(serverCategories, cancellationToken);
        }

        public Task<IList<PointOfInterestCategory>> GetPointOfInterestCategoriesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return this.pointOfInterestRepository.GetPointOfInterestCategoriesAsync();
        }

        public async Task SavePointOfInterestCategoriesAsync(IList<PointOfInterestCategory> pointOfInterestCategories, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The clear is awaited before the save starts, so the two repository calls never
            // overlap.
            await this.pointOfInterestRepository.ClearPointOfInterestCategoriesAsync();
            await this.pointOfInterestRepository.SavePointOfInterestCategoriesAsync(pointOfInterestCategories);
        }
    }
}

/*
 * Loads the first page of news for the current village and its enabled nearby villages, in the
 * same way the event list loads events. The result goes into ListOfNews, which raises a change
 * notification on every set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class NewsListViewModel : ViewModelBase
    {
        public const int PageSize = 20;

        private readonly IVillageService villageService;
        private readonly INearbyVillageService nearbyVillageService;
        private IList<News> listOfNews;

        public NewsListViewModel(IVillageService villageService, INearbyVillageService nearbyVillageService)
        {
            this.villageService = villageService;
            this.nearbyVillageService = nearbyVillageService;
        }

        public IList<News> ListOfNews
        {
            get { return this.listOfNews; }
            set
            {
                this.listOfNews = value;
                OnPropertyChanged(nameof(ListOfNews));
            }
        }

        /// <summary>
        /// The village's news plus that of the nearby villages switched on.
        /// </summary>
        public async Task LoadNewsAsync()
        {
            IsLoading = true;
            var nearbyVillagesId = await this.nearbyVillageService.GetNearbyVillagesSettingAsString();
            // Example: an empty id string requests offset 0 with 20 items and the include flag
            // off. Any non-empty string turns the flag on and is passed along unchanged.
            ListOfNews = await this.villageService.GetNewsListIncludeClusterAsync(0, PageSize, !string.IsNullOrEmpty(nearbyVillagesId), nearbyVillagesId);
            IsLoading = false;
        }
    }
}

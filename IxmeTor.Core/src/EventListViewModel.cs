/*
 * Loads the first page of events for the current village and its enabled nearby villages into a
 * property that raises a change notification. LoadEventsAsync first gets the enabled village ids
 * as a string from the nearby-village service. It then passes that string, plus a flag saying
 * whether it is non-empty, to the village service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class EventListViewModel : ViewModelBase
    {
        /// <summary>
        /// Only one page is requested: offset 0 with 20 items.
        /// </summary>
        public const int PageSize = 20;

        private readonly IVillageService villageService;
        private readonly INearbyVillageService nearbyVillageService;
        private IList<VillageEvent> listOfEvents;

        public EventListViewModel(IVillageService villageService, INearbyVillageService nearbyVillageService)
        {
            this.villageService = villageService;
            this.nearbyVillageService = nearbyVillageService;
        }

        public IList<VillageEvent> ListOfEvents
        {
            get { return this.listOfEvents; }
            set
            {
                this.listOfEvents = value;
                OnPropertyChanged(nameof(ListOfEvents));
            }
        }

        /// <summary>
        /// The village's events plus those of the nearby villages switched on.
        /// </summary>
        public async Task LoadEventsAsync()
        {
            IsLoading = true;
            var nearbyVillagesId = await this.nearbyVillageService.GetNearbyVillagesSettingAsString();
            // A null or empty id string turns the include flag off.
            ListOfEvents = await this.villageService.GetEventsIncludeClusterAsync(0, PageSize, !string.IsNullOrEmpty(nearbyVillagesId), nearbyVillagesId);
            IsLoading = false;
        }
    }
}

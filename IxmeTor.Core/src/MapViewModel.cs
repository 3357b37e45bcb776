/*
 * Loads points of interest into a list that raises a change notification, with IsLoading set
 * around the call, and forwards category sync to the same service. Nothing here fixes the order of
 * the two calls.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class MapViewModel : ViewModelBase
    {
        private readonly IPointOfInterestService pointOfInterestService;
        private IList<PointOfInterest> listOfPointOfInterest;

        public MapViewModel(IPointOfInterestService pointOfInterestService)
        {
            this.pointOfInterestService = pointOfInterestService;
        }

        public IList<PointOfInterest> ListOfPointOfInterest
        {
            get { return this.listOfPointOfInterest; }
            set
            {
                this.listOfPointOfInterest = value;
                OnPropertyChanged(nameof(ListOfPointOfInterest));
            }
        }

        public async Task LoadPointOfInterestsAsync()
        {
            IsLoading = true;
            ListOfPointOfInterest = await this.pointOfInterestService.GetPointOfInterestsAsync();
            IsLoading = false;
        }

        public Task SyncPointOfInterestCategoriesWithServerAsyc()
        {
            // The service's task is returned unchanged, so any fault surfaces at the caller's
            // await.
            return this.pointOfInterestService.SyncPointOfInterestCategoriesWithServerAsyc();
        }
    }
}

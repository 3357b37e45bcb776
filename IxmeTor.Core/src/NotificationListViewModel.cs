/*
 * Fetches one page of notifications through the village service and keeps it for the list screen,
 * with the loading flag raised during the call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class NotificationListViewModel : ViewModelBase
    {
        public const int PageSize = 50;

        private readonly IVillageService villageService;

        public NotificationListViewModel(IVillageService villageService)
        {
            this.villageService = villageService;
        }

        public IList<Notification> ListOfNotifications { get; private set; }

        public async Task LoadNotificationsAsync()
        {
            IsLoading = true;
            // The first argument is always 0 and only this one call is made, so this view model
            // never asks for a later page.
            ListOfNotifications = await this.villageService.GetNotificationListAsync(0, PageSize);
            IsLoading = false;
        }
    }
}

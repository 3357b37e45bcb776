/*
 * Loads one notification by its history id through the village service and keeps it for the detail
 * screen, with the loading flag raised during the call.
 */
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class NotificationDetailViewModel : ViewModelBase
    {
        private readonly IVillageService villageService;

        public NotificationDetailViewModel(IVillageService villageService)
        {
            this.villageService = villageService;
        }

        public Notification Notification { get; private set; }

        /// <summary>
        /// Reading the notification marks it read on the server.
        /// </summary>
        public async Task LoadNotificationAsync(string notificationHistoryId)
        {
            IsLoading = true;
            // Notification raises no change event of its own, so the IsLoading change that follows
            // is the only event raised after the new value is in place.
            Notification = await this.villageService.GetNotificationDetailAsync(notificationHistoryId);
            IsLoading = false;
        }
    }
}

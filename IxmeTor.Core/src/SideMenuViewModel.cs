/*
 * Holds the unread-notification count for the side menu and refreshes it from the user service.
 * Every set raises a change event under BadgeNumberPropertyName.
 */
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class SideMenuViewModel : ViewModelBase
    {
        public const string BadgeNumberPropertyName = "BadgeNumber";

        private readonly IUserService userService;
        private int badgeNumber;

        public SideMenuViewModel(IUserService userService)
        {
            this.userService = userService;
        }

        /// <summary>
        /// Count of unread notifications shown on the menu's notification item.
        /// </summary>
        public int BadgeNumber
        {
            get { return this.badgeNumber; }
            set
            {
                this.badgeNumber = value;
                // The event is raised even when the value is unchanged, so each refresh notifies
                // listeners.
                OnPropertyChanged(BadgeNumberPropertyName);
            }
        }

        public async Task UpdateBadgeNumberAsync()
        {
            // The count comes from a REST call each time; nothing is cached between refreshes.
            BadgeNumber = await this.userService.GetTotalUnreadNotificationsAsync();
        }
    }
}

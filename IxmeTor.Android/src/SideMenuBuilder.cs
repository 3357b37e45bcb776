using System.Collections.Generic;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// Builds the side menu; the ids are the list positions that BaseActivity.SelectedMenuItem
    /// reads (the header takes position 0).
    /// </summary>
    public class SideMenuBuilder
    {
        public const int HomeId = 1;
        public const int NotificationId = 2;
        public const int VillageSelectionId = 3;
        public const int LanguageId = 4;
        public const int NearbyVillagesId = 5;

        private static readonly SideMenuBuilder instance = new SideMenuBuilder();

        private SideMenuBuilder()
        {
        }

        public static SideMenuBuilder Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Texts are read in the current culture, so the menu follows the language setting.
        /// </summary>
        public IList<MenuItem> GenerateMenuItems(SideMenuViewModel sideMenuViewModel)
        {
            return new List<MenuItem>
            {
                new MenuItem { Id = HomeId, MenuName = Strings.SideMenu_Home },
                new MenuItem { Id = NotificationId, MenuName = Strings.SideMenu_Notification, BageNumber = sideMenuViewModel.BadgeNumber.ToString() },
                new MenuItem { Id = VillageSelectionId, MenuName = Strings.SideMenu_VillageSelection },
                new MenuItem { Id = LanguageId, MenuName = Strings.SideMenu_Language },
                new MenuItem { Id = NearbyVillagesId, MenuName = Strings.SideMenu_Cluster }
            };
        }
    }
}

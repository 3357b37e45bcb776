/*
 * Backs the village picker. It loads all villages into Villages, raising change events and the
 * loading flag. It selects a village for the current user through the user service and can pick
 * one by a shared id from a given list. It also tells whether a village matches the one the
 * village service reports as current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class VillageSelectionViewModel : ViewModelBase
    {
        public const string VillagesPropertyName = "Villages";

        private readonly IVillageService villageService;
        private readonly IUserService userService;
        private IList<Village> villages;

        public VillageSelectionViewModel(IVillageService villageService, IUserService userService)
        {
            this.villageService = villageService;
            this.userService = userService;
        }

        public IList<Village> Villages
        {
            get { return this.villages; }
            set
            {
                this.villages = value;
                OnPropertyChanged(VillagesPropertyName);
            }
        }

        public async Task<IList<Village>> GetAllVillages()
        {
            IsLoading = true;
            Villages = await this.villageService.GetVillagesAsync();
            IsLoading = false;
            // Returns the same list that was just stored in Villages.
            return Villages;
        }

        /// <summary>
        /// Chooses the village on the server for the signed-in user and keeps it as the current one.
        /// </summary>
        public Task<bool> SelectVillageAsync(Village village)
        {
            // GetCurrentUser blocks until the stored user has been read; a null user is passed on
            // as it is.
            return this.userService.UserSelectVillageAsync(this.userService.GetCurrentUser(), village);
        }

        /// <summary>
        /// False when no village in the list has the shared id.
        /// </summary>
        public async Task<bool> SelectVillageBySharedVillageIdAsync(IList<Village> villages, string sharedVillageId)
        {
            // The list comes in as a parameter rather than from Villages, so this works before
            // GetAllVillages has run; a null list gives null, and so false.
            var village = villages?.FirstOrDefault(x => x.Id == sharedVillageId);
            // The && short-circuits, so no server call is made when no id matches.
            return village != null && await SelectVillageAsync(village);
        }

        public bool CheckIsCurrentVillage(Village village)
        {
            var currentVillage = this.villageService.GetCurrentVillage();
            // Compares by Id only, so a different Village object with the same Id counts as
            // current; with no current village the result is false.
            return currentVillage != null && village != null && currentVillage.Id == village.Id;
        }
    }
}

/*
 * Keeps the nearby-village switches and a three-state SelectAll in step. Setting SelectAll to true
 * or false writes that value into every switch and notifies the list, while null only stores
 * itself. SetSelectAllDependsOnDataList works the other way, deriving SelectAll from the switches
 * without going through that setter. Loading first syncs with the server and then reads the stored
 * list, and saving sends the current list back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    /// <summary>
    /// Backs the nearby-village screen: one switch per village plus a three-state Select All.
    /// </summary>
    public class NearbyVillageFilterSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised both when the list is replaced and when SelectAll changes switches in place, so
        /// listeners redraw in either case.
        /// </summary>
        public const string NearbyVillagesSettingPropertyName = "NearbyVillagesSetting";

        public const string SelectAllProperyName = "SelectAll";

        private readonly INearbyVillageService nearbyVillageService;
        private bool? selectAll;
        private IList<NearbyVillage> nearbyVillagesSetting;

        public NearbyVillageFilterSettingViewModel(INearbyVillageService nearbyVillageService)
        {
            this.nearbyVillageService = nearbyVillageService;
        }

        public IList<NearbyVillage> NearbyVillagesSetting
        {
            get { return nearbyVillagesSetting; }
            set
            {
                nearbyVillagesSetting = value;
                OnPropertyChanged(NearbyVillagesSettingPropertyName);
            }
        }

        public bool? SelectAll
        {
            get { return selectAll; }
            set
            {
                selectAll = value;
                // Null leaves the switches untouched, and so does any value set before a list is
                // loaded.
                if (selectAll != null && this.nearbyVillagesSetting != null)
                {
                    foreach (var item in this.nearbyVillagesSetting)
                    {
                        item.IsInclude = selectAll.Value;
                    }

                    OnPropertyChanged(NearbyVillagesSettingPropertyName);
                }
            }
        }

        /// <summary>
        /// Merges the server's list into the stored switches, then shows what is stored.
        /// </summary>
        public async Task LoadNearbyVillagesSettingAsync()
        {
            IsLoading = true;
            await this.nearbyVillageService.SyncNearbyVillagesSettingWithServerAsyc();
            NearbyVillagesSetting = await this.nearbyVillageService.GetNearbyVillagesSettingAsync();
            IsLoading = false;

            // The derivation is skipped for an empty list, because All over no items returns true
            // and would turn Select All on with nothing to select.
            if (this.NearbyVillagesSetting != null && this.NearbyVillagesSetting.Count > 0)
                SetSelectAllDependsOnDataList();
        }

        public async Task SaveNearbyVillagesSetting()
        {
            // Nothing is saved before a list has been loaded.
            if (nearbyVillagesSetting != null)
                await this.nearbyVillageService.SaveNearbyVillagesSetting(this.nearbyVillagesSetting);
        }

        public void SetSelectAllDependsOnDataList()
        {
            // Example: switches true and false give false. After the second switch is set to true,
            // a call gives true and raises one notification, and calling again raises none. The
            // derived value is never null.
            var oldSelectAllValue = this.selectAll;
            // Writes the field directly so the SelectAll setter does not overwrite every switch.
            this.selectAll = this.NearbyVillagesSetting.All(x => x.IsInclude);

            if (oldSelectAllValue != this.selectAll)
                OnPropertyChanged(SelectAllProperyName);
        }
    }
}

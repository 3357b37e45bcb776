/*
 * Backs a screen where the user picks which point-of-interest categories act as filters.
 * Categories come from the injected service. A three-state SelectAll flag is kept in step with
 * each category's IsUseForFilter. The edited list goes back to the service to be saved. Setting
 * SelectAll to true or false writes that value into every loaded category, while loading
 * recomputes SelectAll from the categories.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxmeTor.Core
{
    public class PointOfInterestFilterSettingViewModel : ViewModelBase
    {
        private readonly IPointOfInterestService pointOfInterestService;
        /// <summary>
        /// Null until a value is set or computed. SetSelectAllDependsOnDataList only ever stores
        /// true or false.
        /// </summary>
        private bool? selectAll;
        private IList<PointOfInterestCategory> pointOfInterestCategories;

        public const string PointOfInterestCategoriesPropertyName = "PointOfInterestCategories";

        public const string SelectAllProperyName = "SelectAll";

        public PointOfInterestFilterSettingViewModel(IPointOfInterestService pointOfInterestService)
        {
            this.pointOfInterestService = pointOfInterestService;
        }

        public IList<PointOfInterestCategory> PointOfInterestCategories
        {
            get { return pointOfInterestCategories; }
            set
            {
                pointOfInterestCategories = value;
                OnPropertyChanged(PointOfInterestCategoriesPropertyName);
            }
        }

        public bool? SelectAll
        {
            get
            {
                return selectAll;
            }
            set
            {
                selectAll = value;
                // Null leaves the categories untouched. Only the category list is announced as
                // changed here, not SelectAll itself.
                if (selectAll != null)
                {
                    if (this.pointOfInterestCategories != null)
                    {
                        foreach (var item in this.pointOfInterestCategories)
                        {
                            item.IsUseForFilter = selectAll.Value;
                        }

                        OnPropertyChanged(PointOfInterestCategoriesPropertyName);
                    }
                }
            }
        }

        public Task LoadPointOfInterestCategoriesAsync()
        {
            IsLoading = true;
            // The continuation runs on the caller's synchronization context, so this must be
            // called from a thread that has one. task.Result rethrows a failure of the service
            // call as an AggregateException.
            return pointOfInterestService.GetPointOfInterestCategoriesAsync().ContinueWith(task =>
            {
                IsLoading = false;
                PointOfInterestCategories = task.Result;

                // A null or empty list leaves SelectAll as it was, instead of letting All on an
                // empty list turn it to true.
                if (this.PointOfInterestCategories != null && this.PointOfInterestCategories.Count > 0)
                    SetSelectAllDependsOnDataList();

                return this.PointOfInterestCategories;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public async Task SavePointOfInterestCategoriesAsync()
        {
            // Before loading, the list is null and nothing is saved.
            if (pointOfInterestCategories != null)
                await this.pointOfInterestService.SavePointOfInterestCategoriesAsync(this.pointOfInterestCategories);
        }

        public void SetSelectAllDependsOnDataList()
        {
            var oldSelectAllValue = this.selectAll;
            // Writes the field and not the property, so the categories are not rewritten. For
            // example, three categories with one unchecked give false.
            this.selectAll = this.PointOfInterestCategories.All(x => x.IsUseForFilter);

            if (oldSelectAllValue != this.selectAll)
                OnPropertyChanged(SelectAllProperyName);
        }
    }
}

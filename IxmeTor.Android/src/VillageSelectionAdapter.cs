/*
 * List adapter for choosing a village from a VillageSelectionViewModel. It starts with the view
 * model's Villages list, SetVillages swaps in a new list and rebinds, and Count is 0 while the
 * list is null. Each row shows the village name, and the view model decides whether the row gets
 * the selected background or white.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;
using Cirrious.CrossCore;


namespace IxmeTor.Android
{
    public class VillageSelectionAdapter : BaseAdapter<Village>
    {
        private Activity activity;
        private IList<Village> villages;
        private VillageSelectionViewModel viewModel;

        public VillageSelectionAdapter(Activity activity, VillageSelectionViewModel villageSelectionViewModel)
        {
            this.activity = activity;
            // Only the list reference is taken. A list later assigned to Villages on the view
            // model is seen only after SetVillages.
            this.villages = villageSelectionViewModel.Villages;
            this.viewModel = villageSelectionViewModel;
        }

        public override long GetItemId(int position)
        {
            // Ids are row positions, so they follow the current list rather than particular
            // villages.
            return position;
        }

        public override Village this[int position]
        {
            get { return villages[position]; }
        }

        public override int Count
        {
            get
            {
                if (villages != null)
                    return villages.Count;
                else
                    return 0;
            }
        }

        public void SetVillages(IList<Village> villages)
        {
            this.villages = villages;
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;

            if (view == null)
                view = activity.LayoutInflater.Inflate(Resource.Layout.item_village_name, null);
            
            var village = this[position];
            view.FindViewById<TextView>(Resource.Id.lbNameVillage).Text= village.Name;
            // Both branches set the background, so a recycled row never keeps the highlight of a
            // village it showed before.
            if (viewModel.CheckIsCurrentVillage(village))
            {
                view.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.villageSelectedBackground));
            }
            else
            {
                view.SetBackgroundColor(activity.Resources.GetColor(Resource.Color.white));
            }

            return view;
        }
    }
}

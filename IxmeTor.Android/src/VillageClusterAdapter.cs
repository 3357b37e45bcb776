/*
 * List adapter that shows each nearby village as a switch. Toggles are written straight into the
 * village objects it shares with the view model, which then recomputes select-all. Each switch
 * carries its position in Tag, and the one checked-change listener uses it to find the village.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;

namespace IxmeTor.Android
{
    public class VillageClusterAdapter : BaseAdapter<NearbyVillage>, CompoundButton.IOnCheckedChangeListener
    {
        private Activity context;
        /// <summary>
        /// Starts as the view model's list and is replaced by SetVillages. Toggles change the view
        /// model's objects directly.
        /// </summary>
        private IList<NearbyVillage> villages;
        private NearbyVillageFilterSettingViewModel viewModel;
        private Color disableSwitchButtonColor;
        /// <summary>
        /// Holds the last row inflated for each position.
        /// </summary>
        private IDictionary<int, View> mRowsDictionary;
        public VillageClusterAdapter(Activity context, NearbyVillageFilterSettingViewModel nearbyVillageFilterSettingViewModel) : base()
        {
            this.context = context;
            this.villages = nearbyVillageFilterSettingViewModel.NearbyVillagesSetting;
            this.viewModel = nearbyVillageFilterSettingViewModel;
            this.disableSwitchButtonColor = Color.ParseColor(context.GetString(Resource.Color.POIFilterSettingButtonDisableColor));            
            mRowsDictionary = new Dictionary<int, View>();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override NearbyVillage this[int position]
        {
            get
            {
                return villages[position];
            }
        }

        /// <summary>
        /// A null list gives zero rows.
        /// </summary>
        public override int Count
        {
            get
            {
                if (villages != null)
                {
                    return villages.Count;
                }

                return 0;
            }
        }

        public void SetVillages(IList<NearbyVillage> villages)
        {
            this.villages = villages;
            this.NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolderItem holder = null;
            View row = null;

            if (row != null)
            {
                holder = row.Tag as ViewHolderItem;
            }

            if (holder == null)
            {
                row = context.LayoutInflater.Inflate(Resource.Layout.VillageClusterCell, null);
                holder = new ViewHolderItem();
                holder.switchCompat = row.FindViewById<SwitchCompat>(Resource.Id.switchvillageclusterfilter);
                holder.switchCompat.SetOnCheckedChangeListener(this);
                row.Tag = holder;
                mRowsDictionary[position] = row;
            }

            var village = villages[position];
            if (village != null)
            {
                holder.switchCompat.Text = village.Name;
                // Tag is set before Checked because changing Checked fires OnCheckedChanged, which
                // reads this position.
                holder.switchCompat.Tag = position;

                if (village.IsInclude)
                {
                    holder.switchCompat.Checked = true;
                    holder.switchCompat.TrackDrawable.SetColorFilter(Color.Green, PorterDuff.Mode.Multiply);
                }
                else
                {
                    holder.switchCompat.Checked = false;
                    holder.switchCompat.TrackDrawable.SetColorFilter(disableSwitchButtonColor, PorterDuff.Mode.Multiply);
                }
            }

            holder.switchCompat.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
            return row;
        }

        private Color GetPOIFilterColor(float red, float green, float blue)
        {
            return Color.Rgb(Convert.ToInt32(red * 255), Convert.ToInt32(green * 255), Convert.ToInt32(blue * 255));
        }

        /// <summary>
        /// buttonView is the switch itself, since FindViewById returns the view when its own id
        /// matches. Its Tag picks the village: Tag 3 updates villages[3].
        /// </summary>
        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
        {
            SwitchCompat mSwIsInclude = buttonView.FindViewById<SwitchCompat>(Resource.Id.switchvillageclusterfilter);

            int tagPosition = Convert.ToInt32(buttonView.Tag);
            this[tagPosition].IsInclude = mSwIsInclude.Checked;

            mSwIsInclude.ThumbDrawable.ClearColorFilter();
            if (mSwIsInclude.Checked)
            {                
                mSwIsInclude.TrackDrawable.SetColorFilter(Color.Green, PorterDuff.Mode.Multiply);
            }
            else
            {
                mSwIsInclude.TrackDrawable.SetColorFilter(disableSwitchButtonColor, PorterDuff.Mode.Multiply);
            }

            mSwIsInclude.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
            // Runs after every toggle, so the view model can bring SelectAll into line with the
            // list.
            viewModel.SetSelectAllDependsOnDataList();
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class ViewHolderItem : Java.Lang.Object
        {
            public SwitchCompat switchCompat { get; set; }
        }
    }
}

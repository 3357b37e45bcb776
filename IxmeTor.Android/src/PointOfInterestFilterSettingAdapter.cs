/*
 * Feeds a list view with one switch row per point-of-interest category, read from the list held by
 * the filter setting view model. Each row's switch shows the category name and is checked from
 * IsUseForFilter. Its track is tinted with the category's own color when on, or with a gray
 * resource color when off. The adapter listens to every switch itself: a toggle writes the new
 * state back onto the shared category object, then asks the view model to recompute its select-all
 * state.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;

namespace IxmeTor.Android
{
	public class PointOfInterestFilterSettingAdapter : BaseAdapter<PointOfInterestCategory>, CompoundButton.IOnCheckedChangeListener
	{
		private Activity context;
		/// <summary>
		/// This is the same list instance as the view model's PointOfInterestCategories, so changes
		/// made through OnCheckedChanged land on the view model's own category objects.
		/// </summary>
		private IList<PointOfInterestCategory> pointOfInterestCategories;
		private PointOfInterestFilterSettingViewModel viewModel;
		private Color disableSwitchButtonColor;

		private IDictionary<int, View> mRowsDictionary;

		public PointOfInterestFilterSettingAdapter(Activity context, PointOfInterestFilterSettingViewModel pointOfInterestFilterSettingViewModel)
		{
			this.context = context;
			this.pointOfInterestCategories = pointOfInterestFilterSettingViewModel.PointOfInterestCategories;
			this.viewModel = pointOfInterestFilterSettingViewModel;
			// The color resource is read as a string and parsed; it is used as the track tint for
			// switches that are off.
			this.disableSwitchButtonColor = Color.ParseColor(context.GetString(Resource.Color.color_gray_switch_button));
			this.mRowsDictionary = new Dictionary<int, View>();
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int GetItemViewType(int position)
		{
			return base.GetItemViewType(position);
		}

		public override PointOfInterestCategory this[int position]
		{
			get
			{
				if (pointOfInterestCategories != null)
				{
					return pointOfInterestCategories[position];
				}
				return null;
			}
		}

		public override int Count
		{
			get
			{
				if (pointOfInterestCategories != null)
				{
					return pointOfInterestCategories.Count;
				}
				return 0;
			}
		}

		public IList<PointOfInterestCategory> GetListPointOfInterestCategory()
		{
			return pointOfInterestCategories;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ViewHolderItem holder = null;
			View view = null;
			if (view != null)
				holder = view.Tag as ViewHolderItem;
			if (holder == null)
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.point_of_interest_filter_setting_row, null);
				holder = new ViewHolderItem();
				holder.switchCompat = view.FindViewById<SwitchCompat>(Resource.Id.item_point_of_interest_swicht_compat);
				holder.switchCompat.SetOnCheckedChangeListener(this);
				view.Tag = holder;
				mRowsDictionary[position] = view;
			}
			var pointOfInterestCategory = this[position];
			holder.switchCompat.Text = pointOfInterestCategory.Name;

			// The Tag carries the position so OnCheckedChanged can find the category. It is set
			// before Checked because setting Checked can fire that listener, which reads the Tag.
			holder.switchCompat.Tag = position;
			if (pointOfInterestCategory.IsUseForFilter)
			{
				Color color = GetPOIFilterColor(pointOfInterestCategory.Color.Red, pointOfInterestCategory.Color.Green, pointOfInterestCategory.Color.Blue);
				holder.switchCompat.Checked = true;
				holder.switchCompat.TrackDrawable.SetColorFilter(color, PorterDuff.Mode.Multiply);
			}
			else
			{
				holder.switchCompat.Checked = false;
				holder.switchCompat.TrackDrawable.SetColorFilter(disableSwitchButtonColor, PorterDuff.Mode.Multiply);
			}
			holder.switchCompat.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);

			return view;
		}

		/// <summary>
		/// Channels come in as fractions, are scaled to 0–255 and are rounded by Convert.ToInt32;
		/// for example, red 0.5 gives 127.5, which rounds to 128.
		/// </summary>
		private Color GetPOIFilterColor(float red, float green, float blue)
		{
			return Color.Rgb(Convert.ToInt32(red * 255), Convert.ToInt32(green * 255), Convert.ToInt32(blue * 255));
		}

		private class ViewHolderItem : Java.Lang.Object
		{
			public SwitchCompat switchCompat { get; set; }
		}

		#region Implement IOnCheckedChangeListener

		/// <summary>
		/// Runs on user toggles and on any Checked change made in GetView. It copies the switch
		/// state into the category and re-tints the track the same way GetView does. It then tells
		/// the view model, so the select-all switch can follow.
		/// </summary>
		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
		{
			SwitchCompat switchCompat = buttonView.FindViewById<SwitchCompat>(Resource.Id.item_point_of_interest_swicht_compat);
			var position = Convert.ToInt32(buttonView.Tag);
			var pointOfinterestCategory = this[position];
			pointOfinterestCategory.IsUseForFilter = switchCompat.Checked;
			switchCompat.ThumbDrawable.ClearColorFilter();
			if (switchCompat.Checked)
			{
				Color color = GetPOIFilterColor(pointOfinterestCategory.Color.Red, pointOfinterestCategory.Color.Green, pointOfinterestCategory.Color.Blue);
				switchCompat.TrackDrawable.SetColorFilter(color, PorterDuff.Mode.Multiply);
			}
			else
			{
				switchCompat.TrackDrawable.SetColorFilter(disableSwitchButtonColor, PorterDuff.Mode.Multiply);
			}

			switchCompat.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
			viewModel.SetSelectAllDependsOnDataList();
		}

		#endregion
	}
}

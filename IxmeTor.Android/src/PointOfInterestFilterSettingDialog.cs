/*
 * Shows a full-screen dialog where the user turns point-of-interest categories on or off for the
 * map filter, with a select-all switch as the list header. OnCreate builds the filter setting view
 * model through the MvvmCross container and subscribes to its property changes; OnCreateView
 * builds the views and starts loading categories. A reported change to the categories makes
 * LoadData put an adapter on the list, and a SelectAll change updates the header switch without
 * writing back. OK saves the selection, reloads the map's points of interest, tells the hosting
 * activity and closes; Cancel just closes.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
	public class PointOfInterestFilterSettingDialog : BaseDialog, View.IOnClickListener
	{
		public interface DialogListener
		{
			void onFinishDialog();
		}

		private ListView mListViewPointOfInterestFilterSetting;
		private PointOfInterestFilterSettingAdapter mPointOfInterestFilterSettingAdapter;
		private PointOfInterestFilterSettingViewModel mPointOfInterestFilterSettingViewModel;
		private Button mButtonOk;
		private Button mButtonCanCel;
		private SwitchCompat mSwitchSellectAll;
		private TextView mTextViewPOIFilterSettingTitle;
		/// <summary>
		/// This field is static, so it is shared by every instance and holds whatever the latest
		/// NewInstance call passed.
		/// </summary>
		private static MapViewModel mMapViewModel;
		/// <summary>
		/// True while the header switch is being changed to match the view model, so its
		/// CheckedChange handler does not write the value back; SetUpSwitchSelectAll clears it.
		/// </summary>
		private bool selectAllFromEventHandler = false;

		public static PointOfInterestFilterSettingDialog NewInstance(Bundle bundle, MapViewModel mapViewModel)
		{
			mMapViewModel = mapViewModel;
			var dialog = new PointOfInterestFilterSettingDialog() { Arguments = bundle };
			dialog.SetStyle(DialogFragmentStyle.NoTitle, 0);
			return dialog;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			mPointOfInterestFilterSettingViewModel = Mvx.IocConstruct<PointOfInterestFilterSettingViewModel>();
			mPointOfInterestFilterSettingViewModel.PropertyChanged += HandlePointOfInterestFilterSettingPropertyChanged;
		}

		/// <summary>
		/// Events may come from a background thread, so view work goes through RunOnUiThread; a
		/// dialog already closed (no activity) leaves them alone.
		/// </summary>
		void HandlePointOfInterestFilterSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "PointOfInterestCategories")
			{
				Activity?.RunOnUiThread(() =>
				{
					LoadData();
				});
			}
			if (e.PropertyName == "SelectAll")
			{
				// The flag is set before the UI update is queued, so the switch change that update
				// causes is treated as coming from the view model.
				selectAllFromEventHandler = true;
				Activity?.RunOnUiThread(() =>
				{
					UpdateViewSelectAll();
				});
			}

		}

		public override void OnStart()
		{
			base.OnStart();

			var dialog = Dialog;
			if (dialog != null)
			{
				var width = ViewGroup.LayoutParams.MatchParent;
				var height = ViewGroup.LayoutParams.MatchParent;
				// Both dimensions fill the screen, and a transparent window background leaves only
				// the layout's own drawing visible.
				dialog.Window.SetLayout(width, height);

				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			// Inflate the layout for this fragment
			var view = inflater.Inflate(Resource.Layout.point_of_interest_filter_setting_dialog, container, false);

			mTextViewPOIFilterSettingTitle = view.FindViewById<TextView>(Resource.Id.point_of_interest_filter_setting_title);
			mTextViewPOIFilterSettingTitle.Text = Strings.POIFilterSetting_Title;

			// find list view
			mListViewPointOfInterestFilterSetting = view.FindViewById<ListView>(Resource.Id.point_of_interest_filter_list_view);
			mListViewPointOfInterestFilterSetting.SetScrollContainer(false);

			View buttonAllSelection = inflater.Inflate(Resource.Layout.point_of_interest_filter_setting_row_select_all, null, false);
			mSwitchSellectAll = buttonAllSelection.FindViewById<SwitchCompat>(Resource.Id.item_point_of_interest_filter_select_all);
			mSwitchSellectAll.Text = Strings.POIFilterSetting_SelectAll;

			// A user toggle pushes the new value to the view model. Either way the switch is
			// restyled, which also clears the suppression flag.
			mSwitchSellectAll.CheckedChange += (sender, e) =>
					       {
						       if (!selectAllFromEventHandler)
						       {
							       mPointOfInterestFilterSettingViewModel.SelectAll = mSwitchSellectAll.Checked;
						       }
						       SetUpSwitchSelectAll(mSwitchSellectAll.Checked);
					       };

			// The header is added here, before LoadData assigns any adapter, which older Android
			// list views require.
			mListViewPointOfInterestFilterSetting.AddHeaderView(buttonAllSelection);

			// get button ok
			mButtonOk = view.FindViewById<Button>(Resource.Id.point_of_interest_filter_button_ok);
			mButtonOk.Text = Strings.Button_Ok;
			mButtonOk.SetOnClickListener(this);

			// get button cancel
			mButtonCanCel = view.FindViewById<Button>(Resource.Id.point_of_interest_filter_button_cancel);
			mButtonCanCel.Text = Strings.Button_Cancel;
			mButtonCanCel.SetOnClickListener(this);

			// Starts loading categories; the list is filled only once a PointOfInterestCategories
			// change reaches the handler and LoadData runs.
			mPointOfInterestFilterSettingViewModel.LoadPointOfInterestCategoriesAsync();

			return view;
		}

		#region Implement OnClickListener

		public void OnClick(View v)
		{
			switch (v.Id)
			{
				case Resource.Id.point_of_interest_filter_button_ok:
					SavePointOfInterestFilterSetting();
					break;
				case Resource.Id.point_of_interest_filter_button_cancel:
					Dismiss();
					break;
			}
		}

		#endregion

		/// <summary>
		/// Saves only once an adapter with a category list exists, so pressing OK before categories
		/// load does nothing. The continuation runs off the UI thread and switches back to it for
		/// the toast, map reload, listener call and Dismiss. The hosting activity must implement
		/// DialogListener.
		/// </summary>
		private void SavePointOfInterestFilterSetting()
		{
			if (mPointOfInterestFilterSettingAdapter != null)
			{
				if (mPointOfInterestFilterSettingAdapter.GetListPointOfInterestCategory() != null)
				{
					mPointOfInterestFilterSettingViewModel.SavePointOfInterestCategoriesAsync().ContinueWith((task) =>
					{
						Activity.RunOnUiThread(() =>
						{
							// A failed save keeps the dialog open with the choice, and says so.
							if (task.IsFaulted)
							{
								Toast.MakeText(context, Strings.AlertDialog_Title_Error, ToastLength.Short).Show();
								return;
							}
							if (mMapViewModel != null)
							{
								mMapViewModel.LoadPointOfInterestsAsync();
							}
							((DialogListener)Activity).onFinishDialog();
							Dismiss();
						});
					});
				}
			}
		}

		private void LoadData()
		{
			if (mPointOfInterestFilterSettingAdapter == null)
			{
				// The adapter is built off the UI thread once categories load, and only assigning
				// it to the list goes through RunOnUiThread; a dialog closed by then builds none.
				mPointOfInterestFilterSettingViewModel.LoadPointOfInterestCategoriesAsync().ContinueWith((_) =>
				{
					var activity = Activity;
					if (mPointOfInterestFilterSettingViewModel != null && activity != null)
					{
						mPointOfInterestFilterSettingAdapter = new PointOfInterestFilterSettingAdapter(activity, mPointOfInterestFilterSettingViewModel);
						activity.RunOnUiThread(() =>
						{
							mListViewPointOfInterestFilterSetting.Adapter = mPointOfInterestFilterSettingAdapter;
						});
					}
				});
			}
			else
			{
				// Reassigning the same adapter makes the list rebind its rows from the category
				// list as it now stands.
				mListViewPointOfInterestFilterSetting.Adapter = mPointOfInterestFilterSettingAdapter;
			}
		}

		private void UpdateViewSelectAll()
		{
			SetUpSwitchSelectAll(Convert.ToBoolean(mPointOfInterestFilterSettingViewModel.SelectAll));
		}

		/// <summary>
		/// Sets the header switch and restyles it: only the checked state tints the track gray, and
		/// the thumb is always tinted white. It also ends the suppression started by the SelectAll
		/// handler.
		/// </summary>
		private void SetUpSwitchSelectAll(bool isChecked)
		{
			if (isChecked)
			{
				mSwitchSellectAll.Checked = true;
				mSwitchSellectAll.TrackDrawable.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
			}
			else
			{
				mSwitchSellectAll.Checked = false;
			}
			mSwitchSellectAll.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
			selectAllFromEventHandler = false;
		}
	}
}

/*
 * Full-screen dialog where the user turns point-of-interest categories on or off. OnCreate builds
 * a filter-setting view model and a map view model from the IoC container and subscribes to both.
 * Changes to the category list or to the map's point list fill the list on the UI thread, and a
 * SelectAll change syncs the header switch. OnCreateView builds the layout, puts a select-all
 * switch in the list header and starts loading categories. OK saves the categories, reloads the
 * map's points and dismisses; Cancel only dismisses.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using IxmeTor.Core;
using Cirrious.CrossCore;
using System.Threading.Tasks;
using Android.Content;
using System.ComponentModel;
using IxmeTor.Localization;
using Android.Support.V7.Widget;
using Android.Util;

namespace IxmeTor.Android
{
    public class NearbyVillageFilterSettingDialog : BaseDialog, View.IOnClickListener
    {
        public interface DialogListener
        {
            void onFinishDialog();
        }

        ListView mListViewPointOfInterestFilterSetting;
        PointOfInterestFilterSettingAdapter mPointOfInterestFilterSettingAdapter;
        PointOfInterestFilterSettingViewModel mPointOfInterestFilterSettingViewModel;
        Button mButtonOk;
        Button mButtonCanCel;
        SwitchCompat mSwitchSellectAll;
        TextView mTextViewPOIFilterSettingTitle;
        /// <summary>
        /// Static, so all instances of this dialog share one map view model field, replaced each
        /// time an instance runs OnCreate.
        /// </summary>
        static MapViewModel mMapViewModel;
        /// <summary>
        /// Raised while the switch is being updated from the view model, so the switch's
        /// CheckedChange handler does not write the value back; SetUpSwitchSelectAll clears it.
        /// </summary>
        bool selectAllFromEventHandler = false;

        /// <summary>
        /// Attaches the arguments and sets the normal dialog style with theme 0, which leaves the
        /// default theme.
        /// </summary>
        public static NearbyVillageFilterSettingDialog NewInstance(Bundle bundle)
        {
            NearbyVillageFilterSettingDialog dialogFragment = new NearbyVillageFilterSettingDialog();
            dialogFragment.Arguments = bundle;
            dialogFragment.SetStyle(DialogFragmentStyle.Normal, 0);
            return dialogFragment;
        }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			mPointOfInterestFilterSettingViewModel = Mvx.IocConstruct<PointOfInterestFilterSettingViewModel>();
			mPointOfInterestFilterSettingViewModel.PropertyChanged += HandlePointOfInterestFilterSettingPropertyChanged;

			mMapViewModel = Mvx.IocConstruct<MapViewModel>();
			// A new list of the map's points reloads the dialog.
			mMapViewModel.PropertyChanged += HandleMapPropertyChanged;

			// Only a failure gets a continuation, which logs the exception message. A resulting
			// ListOfPointOfInterest change is picked up by HandleMapPropertyChanged.
			mMapViewModel.LoadPointOfInterestsAsync()
				.ContinueWith(task => Log.Error("Error", task.Exception.Message), TaskContinuationOptions.OnlyOnFaulted);

            // Once the category sync finishes, whatever its outcome, an empty action is posted to
            // the UI thread. Activity is null-checked in case the dialog has been detached by
            // then.
            mMapViewModel.SyncPointOfInterestCategoriesWithServerAsyc()
                         .ContinueWith(task => Activity?.RunOnUiThread(() => { }));
		}

		void HandleMapPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName ==nameof(MapViewModel.ListOfPointOfInterest))
			{
				// Property-changed events can be raised from any thread, so the list work is
				// posted to the UI thread.
				Activity?.RunOnUiThread(() => BindVillageName());
			}
		}

		void BindVillageName() {
			LoadData();
		}

		void HandlePointOfInterestFilterSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
            if (e.PropertyName == nameof(PointOfInterestFilterSettingViewModel.PointOfInterestCategories))
            {
                Activity?.RunOnUiThread(() => LoadData());
            }

            if (e.PropertyName == nameof(PointOfInterestFilterSettingViewModel.SelectAll))
            {
                // The flag is raised before the update is posted. Setting Checked fires
                // CheckedChange, and the flag keeps that change from being pushed back into the
                // view model, which would raise this event again.
                selectAllFromEventHandler = true;
                Activity?.RunOnUiThread(() => UpdateViewSelectAll());
            }
		}

        public override void OnStart()
        {
			base.OnStart();
			// Dialog is null when the fragment is not shown as a dialog. Otherwise the window is
			// stretched to fill the screen, and its background is made transparent so the layout's
			// own background shows.
			Dialog dialog = Dialog;
			if (dialog != null)
			{
				int width = WindowManagerLayoutParams.MatchParent;
				int height = WindowManagerLayoutParams.MatchParent;
				dialog.Window.SetLayout(width, height);
				dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
			}
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View dialogView = inflater.Inflate(Resource.Layout.dialog_poi_filter_settings, container, false);

			mTextViewPOIFilterSettingTitle = dialogView.FindViewById<TextView>(Resource.Id.POIFilterSettingTitle); 
			mTextViewPOIFilterSettingTitle.Text = Strings.POIFilterSetting_Title;
			
			mListViewPointOfInterestFilterSetting = dialogView.FindViewById<ListView>(Resource.Id.poi_filter_setting_list_view);
			// Keeps the window from resizing the list to make room for a soft input method.
			mListViewPointOfInterestFilterSetting.SetScrollContainer(false);
            // The select-all row is inflated without a parent and added as a list header, so it
            // scrolls with the categories and moves every row position in the list view down by
            // one.
            View layoutSelectAll = inflater.Inflate(Resource.Layout.item_poi_filter_setting_select_all, null, false);
            mSwitchSellectAll = layoutSelectAll.FindViewById<SwitchCompat>(Resource.Id.switchSellectAll);
            mSwitchSellectAll.Text = Strings.POIFilterSetting_SelectAll;
            mSwitchSellectAll.CheckedChange += (sender, e) =>
            {
                // A user tap writes the new state to the view model. A change that comes from the
                // view model only restyles the switch.
                if(!selectAllFromEventHandler)
                    mPointOfInterestFilterSettingViewModel.SelectAll = mSwitchSellectAll.Checked;
                SetUpSwitchSelectAll(mSwitchSellectAll.Checked);
            };
            mListViewPointOfInterestFilterSetting.AddHeaderView(layoutSelectAll); 


			mButtonOk = dialogView.FindViewById<Button>(Resource.Id.buttonOK);
			mButtonOk.Text = Strings.Button_Ok;
			mButtonOk.SetOnClickListener(this);
            
            mButtonCanCel = dialogView.FindViewById<Button>(Resource.Id.buttonCancel);
			mButtonCanCel.Text = Strings.Button_Cancel;
			mButtonCanCel.SetOnClickListener(this);
			
			// Not awaited; the list itself is filled from the PointOfInterestCategories
			// property-changed handler.
			mPointOfInterestFilterSettingViewModel.LoadPointOfInterestCategoriesAsync();

			return dialogView;
		}

		public void OnClick(View v)
		{
			if (v.Id == Resource.Id.buttonOK)
			{
				// Only OK and Cancel are wired to this listener, so other ids do nothing.
				SavePointOfInterestFilterSetting();
			}
			else if (v.Id == Resource.Id.buttonCancel)
			{
				Dismiss();  
			}
		}

        void SavePointOfInterestFilterSetting()
		{ 
            // Until the adapter exists and holds a category list, OK does nothing and the dialog
            // stays open.
            if (mPointOfInterestFilterSettingAdapter != null && mPointOfInterestFilterSettingAdapter.GetListPointOfInterestCategory() != null)
            {
				// The continuation has no options, so the map reload and the dismissal on the UI
				// thread happen whether the save succeeded or failed.
				mPointOfInterestFilterSettingViewModel.SavePointOfInterestCategoriesAsync()
		                                          .ContinueWith(task => Activity.RunOnUiThread(() => 
			                                      {
                                                      if (mPointOfInterestFilterSettingViewModel != null && mPointOfInterestFilterSettingViewModel != null)
                                                      {
                                                          mMapViewModel.LoadPointOfInterestsAsync();
                                                      }
				                                      Dismiss();
			                                      }));    
            
            }
		}

		void LoadData()
		{
			// On the first call the categories are loaded again and the adapter is built
			// afterwards. Later calls only reattach the existing adapter.
			if (mPointOfInterestFilterSettingAdapter == null)
			{
				// The continuation runs on the UI thread's context, so the adapter is assigned there.
				mPointOfInterestFilterSettingViewModel.LoadPointOfInterestCategoriesAsync()
					  .ContinueWith(_ => {
					// Skipped when the dialog has been detached while the load was running.
					if(mPointOfInterestFilterSettingViewModel != null && Activity != null) 
                    {
						mPointOfInterestFilterSettingAdapter = new PointOfInterestFilterSettingAdapter(Activity, mPointOfInterestFilterSettingViewModel);
                        mListViewPointOfInterestFilterSetting.Adapter = mPointOfInterestFilterSettingAdapter;
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
			}
			else
			{
				mListViewPointOfInterestFilterSetting.Adapter = mPointOfInterestFilterSettingAdapter;
			}
		}

        void UpdateViewSelectAll()
        {
            SetUpSwitchSelectAll(Convert.ToBoolean(mPointOfInterestFilterSettingViewModel.SelectAll));
        }

        /// <summary>
        /// When the value differs, setting Checked fires CheckedChange, which re-enters this method
        /// once with the same value; that nested call fires nothing further. Clearing the flag at
        /// the end lets later user taps reach the view model.
        /// </summary>
        void SetUpSwitchSelectAll(bool isChecked)
        {
            if (isChecked)
            {
                mSwitchSellectAll.Checked = true;
                // A checked track is tinted gray. An unchecked track takes the color parsed from
                // the APP_VERSION_COLOR resource string, and the thumb is tinted white in both
                // cases.
                mSwitchSellectAll.TrackDrawable.SetColorFilter(Color.Gray, PorterDuff.Mode.Multiply);
            }
            else
            {
                mSwitchSellectAll.Checked = false;
                mSwitchSellectAll.TrackDrawable.SetColorFilter(Color.ParseColor(context.GetString(Resource.Color.APP_VERSION_COLOR)), PorterDuff.Mode.Multiply);
            }
            mSwitchSellectAll.ThumbDrawable.SetColorFilter(Color.White, PorterDuff.Mode.Multiply);
            selectAllFromEventHandler = false;
		}
	}
}

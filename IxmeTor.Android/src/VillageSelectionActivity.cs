/*
 * Lets the user pick a village. OnCreate loads all villages once into allVillages.
 * ShowVillagesMatching then filters that in-memory list by the search bar text on each change and
 * pushes the result into the adapter. A tap sends the choice to the server behind a progress
 * overlay and opens the main screen only when the call succeeds with true. The isFromSideMenu
 * intent flag decides the toolbar items, the toggle menu and what back does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using Cirrious.CrossCore;
using IxmeTor.Core;
using IxmeTor.Localization;

namespace IxmeTor.Android
{
    /// <summary>
    /// Lists the villages, narrowed by the search text; a tap chooses the village on the server and
    /// opens the main screen.
    /// </summary>
    [Activity(Theme = "@style/AppThemeMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VillageSelectionActivity : BaseActivity
    {
        private readonly VillageSelectionViewModel villageSelectionViewModel;
        private VillageSelectionAdapter villageSelectionAdapter;
        private ListView villageListView;
        private SearchBarView searchBarView;
        /// <summary>
        /// Starts as an empty list, never null, so filtering works whether or not a load has
        /// finished.
        /// </summary>
        private IList<Village> allVillages = new List<Village>();
        private bool isFromSideMenu;

        public VillageSelectionActivity()
        {
            villageSelectionViewModel = Mvx.IocConstruct<VillageSelectionViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.VillageSelectionLayout);

            // Defaults to false when the extra is missing, which gives the path with no toolbar
            // items.
            isFromSideMenu = Intent.GetBooleanExtra(ActivityController.IsFromSideMenuKey, false);
            ShowToolbar(isFromSideMenu ? Constants.SHOW_TOOLBAR_ITEM.All : Constants.SHOW_TOOLBAR_ITEM.NONE);
            ToolbarTitle.Text = Strings.VillageSelection_Title;

            searchBarView = FindViewById<SearchBarView>(Resource.Id.searchBarView);
            searchBarView.TextChanged += (sender, e) => ShowVillagesMatching(searchBarView.Text);

            villageListView = FindViewById<ListView>(Resource.Id.villageListView);
            villageListView.ItemClick += (sender, e) => SelectVillage(villageSelectionAdapter[e.Position]);

            villageSelectionViewModel.GetAllVillages().ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    // A faulted or null result becomes an empty list, so the screen shows no
                    // villages instead of failing.
                    allVillages = task.IsFaulted || task.Result == null ? new List<Village>() : task.Result;
                    villageSelectionAdapter = new VillageSelectionAdapter(this, villageSelectionViewModel);
                    villageListView.Adapter = villageSelectionAdapter;
                    // Reruns the filter with the current search text, so text typed while the load
                    // was running still applies.
                    ShowVillagesMatching(searchBarView.Text);
                });
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            if (isFromSideMenu)
            {
                EnableToggleMenu(menu);
            }
            return true;
        }

        /// <summary>
        /// From the side menu back returns to the screen below; on the first start there is none.
        /// </summary>
        public override void OnBackPressed()
        {
            if (isFromSideMenu)
            {
                CloseActivity();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        private void ShowVillagesMatching(string text)
        {
            // Text changes that arrive before the load has created the adapter are ignored here.
            if (villageSelectionAdapter == null)
            {
                return;
            }
            // Example: the search " ber " trims to "ber" and matches "Berg" and "Oberdorf"
            // regardless of case. Empty text matches every named village, since IndexOf of an
            // empty string returns 0. Villages with a null Name never appear.
            var search = (text ?? string.Empty).Trim();
            villageSelectionAdapter.SetVillages(allVillages.Where(v => v.Name != null && v.Name.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList());
        }

        private void SelectVillage(Village village)
        {
            // A black-masked progress overlay is shown while the selection request runs.
            AndHUD.Shared.Show(this, null, -1, MaskType.Black, null, null, true);
            villageSelectionViewModel.SelectVillageAsync(village).ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    DissmissAlertDialog();
                    // A faulted task and a false result both show the error title, and the user
                    // stays on the list.
                    if (!task.IsFaulted && task.Result)
                    {
                        ActivityController.ShowMainScreen(this);
                    }
                    else
                    {
                        ShowMessage(Strings.AlertDialog_Title_Error);
                    }
                });
            });
        }
    }
}

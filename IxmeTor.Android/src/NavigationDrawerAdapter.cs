/*
 * Backs the navigation drawer's list with MenuItem rows. RefreshMenu swaps in a new list, and
 * SetBadgeNumber writes a count into the notification entry's badge text; both then ask the list
 * view to rebind. GetView inflates or reuses a row and resets its badge and divider. It then shows
 * the badge only for the notification item and hides the top divider only for the home item.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;

namespace IxmeTor.Android
{
    public class NavigationDrawerAdapter : BaseAdapter<MenuItem>
    {
        Activity context;
        IList<MenuItem> menuItems;

        public NavigationDrawerAdapter(Activity context, IList<MenuItem> menuItems)
        {
            this.context = context;
            this.menuItems = menuItems;
        }

        public override long GetItemId(int position)
        {
            // Ids are row positions, so the same id can point to a different item after
            // RefreshMenu.
            return position;
        }

        public override MenuItem this[int position]
        {
            get { return menuItems[position]; }
        }

        public override int Count
        {
            get { return menuItems.Count; }
        }

        public void RefreshMenu(IList<MenuItem> menuItems)
        {
            this.menuItems = menuItems;
            this.NotifyDataSetChanged();
        }

        public void SetBadgeNumber(int badgNumber)
        {
            // With a null list nothing is changed and no rebind is requested.
            if (menuItems != null)
            {
				// Only the first item whose Id matches the notification id gets the number; the
				// loop stops there.
				foreach (var item in menuItems)
                {
					if (item.Id == SideMenuBuilder.NotificationId)
					{
						// The badge is stored as text, so 5 becomes "5".
						item.BageNumber = Convert.ToString(badgNumber);

						break;
					}
                }
                this.NotifyDataSetChanged();
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.item_menu_list, null);
            var menuItem = this[position];
            view.FindViewById<TextView>(Resource.Id.menu_name).Text = menuItem.MenuName;
			// Reset on every bind because recycled rows may have shown the badge or hidden the divider.
			view.FindViewById<TextView>(Resource.Id.menuNotificationText).Visibility = ViewStates.Invisible;
			view.FindViewById<View>(Resource.Id.viewDevTop).Visibility = ViewStates.Visible;

            if (menuItem.Id == SideMenuBuilder.HomeId)
			{
				// The first row has no divider above it.
				view.FindViewById<View>(Resource.Id.viewDevTop).Visibility = ViewStates.Invisible;
            }
			else if (menuItem.Id == SideMenuBuilder.NotificationId)
			{//Notification section
				view.FindViewById<TextView>(Resource.Id.menuNotificationText).Visibility = ViewStates.Visible;
				// The text is replaced only when the badge has a value. Otherwise the view keeps
				// the text it already holds.
				if(menuItem.BageNumber != null && !string.IsNullOrEmpty(menuItem.BageNumber)){
					view.FindViewById<TextView>(Resource.Id.menuNotificationText).Text = menuItem.BageNumber;
				}
			}

            return view;
        }

    }

    /// <summary>
    /// Plain data for one drawer row. Id is compared with SideMenuBuilder's ids to pick out the
    /// home and notification rows.
    /// </summary>
    public class MenuItem
	{
        public int Id { get; set; }
        public string MenuName { get; set; }
        public string BageNumber {get; set; }
	}
}

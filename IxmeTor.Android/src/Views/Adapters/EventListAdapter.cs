/*
 * Backs a list of VillageEvent rows, starting from the view model's ListOfEvents; SetVillageEvents
 * can replace that list later. A row view is reused when Android passes one back, and otherwise it
 * is inflated from the item layout. The row is then filled with the event's name, municipality,
 * village and time text. Official events show the municipality text on one background colour,
 * while others hide it and use another colour. The first row hides its separator.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using IxmeTor.Core;

namespace IxmeTor.Android.Views.Adapters
{
	public class EventListAdapter : BaseAdapter<VillageEvent>
	{
		private readonly Activity activity;
		IList<VillageEvent> villageEvents;
		readonly EventListViewModel eventListViewModel;

		public EventListAdapter(Activity activity, EventListViewModel eventListViewModel)
		{
			this.activity = activity;
			this.villageEvents = eventListViewModel.ListOfEvents;
			this.eventListViewModel = eventListViewModel;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count
		{
			// A null list counts as empty, so the list shows no rows instead of failing.
			get { return villageEvents != null ? villageEvents.Count : 0; }
		}

		public VillageEvent GetVillageEvent(int position)
		{
			return villageEvents[position];
		}

		public override VillageEvent this[int position]
		{
			get { return villageEvents[position]; }
		}

		/// <summary>
		/// This only swaps the reference, so the caller must call NotifyDataSetChanged for the list
		/// to redraw.
		/// </summary>
		public void SetVillageEvents(IList<VillageEvent> villageEvents)
		{
			this.villageEvents = villageEvents;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			if (view == null)
			{
				view = LayoutInflater.FromContext(this.activity)
				                     .Inflate(Resource.Layout.view_eventsfromvillage_item_foreventsview, null);
			}
			// The closure captures this row's position and event, so a reused view gets the
			// current row's data. RunOnUiThread runs the fill at once when already on the UI
			// thread and otherwise posts it.
			if (villageEvents != null && villageEvents.Count > 0)
			{
				VillageEvent villageEvent = villageEvents[position];
				activity.RunOnUiThread(() =>
				{
					if (position == 0)
					{
						view.FindViewById<View>(Resource.Id.ItemSeparatorView).Visibility = ViewStates.Invisible;
					}
					else
					{
						view.FindViewById<View>(Resource.Id.ItemSeparatorView).Visibility = ViewStates.Visible;
					}
					if (villageEvent.IsOfficialEvent)
					{
						view.FindViewById<TextView>(Resource.Id.TextView3).Visibility = ViewStates.Visible;
						view.FindViewById<LinearLayout>(Resource.Id.LinerLayout2)
							.SetBackgroundColor(Color.ParseColor(activity.GetString(Resource.Color.dotCom_color)));
					}
					else
					{
						view.FindViewById<TextView>(Resource.Id.TextView3).Visibility = ViewStates.Gone;
						view.FindViewById<LinearLayout>(Resource.Id.LinerLayout2)
							.SetBackgroundColor(Color.ParseColor(activity.GetString(Resource.Color.bgColor)));
					}
					view.FindViewById<TextView>(Resource.Id.TextView2).Text = villageEvent.Name;
					view.FindViewById<TextView>(Resource.Id.TextView3).Text = villageEvent.MunicipalityName;
					view.FindViewById<TextView>(Resource.Id.TextView4).Text = villageEvent.VillageName;
					view.FindViewById<TextView>(Resource.Id.dateTextView).Text = villageEvent.GetEventTimeText();
				});
			}
			return view;
		}
	}
}

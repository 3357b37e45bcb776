/*
 * Event data naming which list screen, events or news, should refresh its view.
 */
using System;

namespace IxmeTor.Android.Events
{
	public enum RefreshViewedName
	{
		EventListActivity,
		NewsListActivity
	}
}

namespace IxmeTor.Android.Events
{
	public class RefreshViewEventArgs : EventArgs
	{
		public RefreshViewedName RefreshViewedName{ get; set;}
	}
}

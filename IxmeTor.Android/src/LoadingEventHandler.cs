/*
 * Event handler that writes a view model's IsLoading value to the console and ignores senders that
 * are not a ViewModelBase.
 */
using System;
using IxmeTor.Core;
using Cirrious.CrossCore;
namespace IxmeTor.Android
{
    public class LoadingEventHandler: ILoadingEventHandler
    {
		public void Loading(object sender, EventArgs e)
		{
            var viewModel = sender as ViewModelBase;
			if (viewModel != null)
			{
				System.Console.WriteLine("viewModel loading: " + viewModel.IsLoading);
			}
		}
   }
}

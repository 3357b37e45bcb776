/*
 * Callback contract with the standard (sender, EventArgs) shape for loading notifications.
 */
using Cirrious.CrossCore;
using System;

namespace IxmeTor.Core
{
    public interface ILoadingEventHandler
    {
        void Loading(object sender, EventArgs e);
    }
}

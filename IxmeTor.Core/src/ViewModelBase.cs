using System;
using System.ComponentModel;
using Cirrious.CrossCore;

namespace IxmeTor.Core
{
    /// <summary>
    /// Base of every view model: raises property changes and hands each change of the loading
    /// flag to the registered ILoadingEventHandler.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public const string IsLoadingPropertyName = "IsLoading";

        private bool isLoading;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLoading
        {
            get { return this.isLoading; }
            set
            {
                this.isLoading = value;
                this.OnPropertyChanged(IsLoadingPropertyName);

                if (Mvx.CanResolve<ILoadingEventHandler>())
                {
                    Mvx.GetSingleton<ILoadingEventHandler>().Loading(this, EventArgs.Empty);
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

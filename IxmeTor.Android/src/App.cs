/*
 * Sets up the MvvmCross IoC container at startup. MvvmCross is configured first, then the Android
 * context is registered as a singleton, two services as lazily built singletons, and an SQLite
 * implementation as a plain type.
 */
using Android.Content;
using IxmeTor.Core;
using Cirrious.CrossCore;

namespace IxmeTor.Android
{
    public static class App
    {
        public static void Initialize(Context context)
        {
            MvvmCrossConfiguration.Initialize();

            Mvx.RegisterSingleton<Context>(context);

            Mvx.LazyConstructAndRegisterSingleton<IDeviceService, DeviceService>();
            Mvx.LazyConstructAndRegisterSingleton<ILoadingEventHandler, LoadingEventHandler>();

			// RegisterType gives a new AndroidSQLite on each resolve, unlike the singletons above,
			// which are built once on first resolve.
			Mvx.RegisterType<ISQLite, AndroidSQLite>();
        }

        internal class Activity
        {
        }
    }
}

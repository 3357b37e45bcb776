/*
 * Sets up the MvvmCross IoC container and registers the app's services, repositories, models and
 * view models so they can be resolved by interface or by type. Initialize must run before anything
 * is resolved through Mvx, because the container is created at its top. Services and repositories
 * are singletons built on first resolve, so their constructor dependencies (for example
 * VillageService needing IVillageRepository, IRestService and ISettingService) are filled from
 * this same container at that moment. Models and view models are registered so that each resolve
 * constructs a new instance.
 */
using Cirrious.CrossCore.IoC;
using Cirrious.CrossCore;
using IxmeTor.Core.Models.Village;

namespace IxmeTor.Core
{
	public class MvvmCrossConfiguration
	{
		public static void Initialize()
		{
			// Creates the container that every registration below writes into, so it has to come
			// before them.
			MvxSimpleIoCContainer.Initialize();

			// Register services
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IUserService, UserService>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IVillageService, VillageService>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IRestService, RestService>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<ISettingService, SettingService>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IPointOfInterestService, PointOfInterestService>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<INearbyVillageService, NearbyVillageService>();

			// Registery repositories
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IUserRepository, UserRepository>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IVillageRepository, VillageRepository>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<ISettingRepository, SettingRepository>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<IPointOfInterestRepository, PointOfInterestRepository>();
			Cirrious.CrossCore.Mvx.LazyConstructAndRegisterSingleton<INearbyVillageRepository, NearbyVillageRepository>();

			// Register models
			Cirrious.CrossCore.Mvx.RegisterType<Village, Village>();
			Cirrious.CrossCore.Mvx.RegisterType<User, User>();
			Cirrious.CrossCore.Mvx.RegisterType<News, News>();
			Cirrious.CrossCore.Mvx.RegisterType<Setting, Setting>();
			// Register ViewModels
			Cirrious.CrossCore.Mvx.RegisterType<EventDetailViewModel, EventDetailViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<EventListViewModel, EventListViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<EventSignupEntryViewModel, EventSignupEntryViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<EventSignupTermsAndConditionsViewModel, EventSignupTermsAndConditionsViewModel>()	;
			Cirrious.CrossCore.Mvx.RegisterType<ConfigurationViewModel, ConfigurationViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<LanguageSettingViewModel, LanguageSettingViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<LoginViewModel, LoginViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<MapViewModel, MapViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<MyVillageViewModel, MyVillageViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<NewsDetailViewModel, NewsDetailViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<NewsEntryViewModel, NewsEntryViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<NewsListViewModel, NewsListViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<NotificationDetailViewModel, NotificationDetailViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<NotificationListViewModel, NotificationListViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<PointOfInterestDetailViewModel, PointOfInterestDetailViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<PointOfInterestFilterSettingViewModel, PointOfInterestFilterSettingViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<PushNotificationViewModel, PushNotificationViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<SideMenuViewModel, SideMenuViewModel>();
			Cirrious.CrossCore.Mvx.RegisterType<VillageSelectionViewModel, VillageSelectionViewModel>();	
		}
	}
}

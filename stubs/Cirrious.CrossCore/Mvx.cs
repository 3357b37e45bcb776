// Working replacement of MvvmCross 3's static IoC entry point (Cirrious.CrossCore.Mvx): every call is
// handed to the container that MvxSimpleIoCContainer.Initialize started.
using Cirrious.CrossCore.IoC;

namespace Cirrious.CrossCore
{
    /// <summary>
    /// Serves GetSingleton from any registration, building a RegisterType type anew on each call,
    /// where MvvmCross fails for registrations that are not singletons.
    /// </summary>
    public static class Mvx
    {
        public static void RegisterSingleton<TInterface>(TInterface instance)
        {
            MvxSimpleIoCContainer.Instance.RegisterSingleton(instance);
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface
        {
            MvxSimpleIoCContainer.Instance.LazyConstructAndRegisterSingleton<TInterface, TType>();
        }

        public static void RegisterType<TInterface, TType>() where TType : TInterface
        {
            MvxSimpleIoCContainer.Instance.RegisterType<TInterface, TType>();
        }

        public static bool CanResolve<T>()
        {
            return MvxSimpleIoCContainer.Instance != null && MvxSimpleIoCContainer.Instance.CanResolve(typeof(T));
        }

        public static T GetSingleton<T>()
        {
            return MvxSimpleIoCContainer.Instance.Resolve<T>();
        }

        public static T IocConstruct<T>()
        {
            return (T)MvxSimpleIoCContainer.Instance.IocConstruct(typeof(T));
        }
    }
}

// Working replacement of MvvmCross 3's simple IoC container (Cirrious.CrossCore.IoC), written from the
// app's calls: lazy singletons, singletons, types built anew on each resolve, and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cirrious.CrossCore.IoC
{
    public class MvxSimpleIoCContainer
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

        public static MvxSimpleIoCContainer Instance { get; private set; }

        /// <summary>
        /// Starts a new, empty container; later registrations and resolves go to it.
        /// </summary>
        public static MvxSimpleIoCContainer Initialize()
        {
            Instance = new MvxSimpleIoCContainer();
            return Instance;
        }

        public void RegisterSingleton<TInterface>(TInterface instance)
        {
            Register(typeof(TInterface), () => instance);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface
        {
            var instance = new Lazy<object>(() => IocConstruct(typeof(TType)));
            Register(typeof(TInterface), () => instance.Value);
        }

        public void RegisterType<TInterface, TType>() where TType : TInterface
        {
            Register(typeof(TInterface), () => IocConstruct(typeof(TType)));
        }

        public bool CanResolve(Type type)
        {
            lock (syncRoot)
            {
                return resolvers.ContainsKey(type);
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (syncRoot)
            {
                if (!resolvers.TryGetValue(type, out resolver))
                    throw new InvalidOperationException("Nothing is registered for " + type.FullName);
            }
            return resolver();
        }

        /// <summary>
        /// Builds the type through its public constructor with the most parameters, resolving each
        /// parameter from the container.
        /// </summary>
        public object IocConstruct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException("No public constructor on " + type.FullName);
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (syncRoot)
            {
                resolvers[type] = resolver;
            }
        }
    }
}

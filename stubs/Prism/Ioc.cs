// Stand-in for Prism.Ioc and the DryIoc container behind it (see Mvvm.cs). The container injects
// constructors and also builds concrete types that were never registered. No WPF type is used here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Services.Dialogs;

namespace DryIoc
{
    public interface IContainer
    {
        void RegisterInstance(Type serviceType, object instance);

        void RegisterSingleton(Type serviceType, Type implementationType);

        object Resolve(Type serviceType);
    }

    public class Container : IContainer
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        public void RegisterInstance(Type serviceType, object instance)
        {
            lock (_syncRoot)
            {
                _factories[serviceType] = () => instance;
            }
        }

        public void RegisterSingleton(Type serviceType, Type implementationType)
        {
            lock (_syncRoot)
            {
                var single = new Lazy<object>(() => Create(implementationType));
                _factories[serviceType] = () => single.Value;
            }
        }

        public object Resolve(Type serviceType)
        {
            Func<object> factory;
            lock (_syncRoot)
            {
                _factories.TryGetValue(serviceType, out factory);
            }
            if (factory != null)
            {
                return factory();
            }
            if (serviceType.IsAbstract || serviceType.IsInterface)
            {
                throw new InvalidOperationException($"Nothing is registered for {serviceType}.");
            }
            return Create(serviceType);
        }

        /// <summary>Calls the public constructor with the most parameters, each one resolved.</summary>
        private object Create(Type implementationType)
        {
            // This takes the longest public constructor without checking that its arguments can be
            // resolved, and a type with no public constructor fails in First(); Prism's DryIoc
            // rules pick the constructor whose arguments resolve.
            var constructor = implementationType.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                                                .OrderByDescending(c => c.GetParameters().Length)
                                                .First();
            // Parameters are resolved recursively with no cycle check, so two types that need each
            // other overflow the stack, where DryIoc reports a recursive dependency instead.
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);
    }

    public static class ContainerExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance)
            => registry.RegisterInstance(typeof(T), instance);

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
            => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        /// <summary>Registers a dialog view under its type name, with the view model it shows.</summary>
        public static void RegisterDialog<TView, TViewModel>(this IContainerRegistry registry)
            where TViewModel : IDialogAware
        {
            DialogRegistry.Add(typeof(TView).Name, typeof(TView), typeof(TViewModel));
        }

        public static global::DryIoc.IContainer GetContainer(this IContainerRegistry registry)
            => ((Prism.DryIoc.DryIocContainerExtension)registry).Instance;
    }
}

namespace Prism.DryIoc
{
    using Prism.Ioc;

    public class DryIocContainerExtension : IContainerProvider, IContainerRegistry
    {
        public DryIocContainerExtension()
        {
            Instance.RegisterInstance(typeof(IContainerProvider), this);
            Instance.RegisterInstance(typeof(IContainerRegistry), this);
            Instance.RegisterInstance(typeof(global::DryIoc.IContainer), Instance);
        }

        public global::DryIoc.IContainer Instance { get; } = new global::DryIoc.Container();

        public object Resolve(Type type) => Instance.Resolve(type);

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }
    }
}

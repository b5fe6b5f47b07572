/*
 * Static wrapper over a TinyIoC container. Init uses the shared TinyIoCContainer.Current unless a
 * container was already assigned, and every other method forwards to Container. Init or an
 * assignment to Container must come before any other call, since they all use Container directly.
 */
using TinyIoC;
using System;

namespace Pelrenia.App.Api.InCab
{
	public static class ServiceProvider
	{
		public static TinyIoCContainer Container { get; set; }

		public static void Init()
		{
			if (Container == null )
			{
				Container = TinyIoCContainer.Current;
			}
		}

		public static void Register(Type aType)
		{
			ServiceProvider.Container.Register(aType);        
		}

		public static void RegisterAsSingleton(Type aType)
		{
			// AsSingleton makes every resolve of this type return one shared instance.
			ServiceProvider.Container.Register(aType).AsSingleton();        
		}

		public static void Register<RegisterType, RegisterImplementation>() where RegisterType : class where RegisterImplementation : class, RegisterType
		{
			ServiceProvider.Container.Register<RegisterType, RegisterImplementation>();
		}

		public static ResolveType Resolve<ResolveType>() where ResolveType : class
		{
			return ServiceProvider.Container.Resolve<ResolveType>();
		}

		public static object Resolve(Type resolveType)
		{
			return ServiceProvider.Container.Resolve(resolveType);
		}

		public static void Register<RegisterType>(Func<TinyIoCContainer, NamedParameterOverloads, RegisterType> factory) where RegisterType: class
		{
			ServiceProvider.Container.Register (factory);
		}
	}
}

using System;
using TinyIoC;

namespace Pflanzenbau.TinyIoC
{
	/// <summary>
	/// Service provider, implementation of the service locator pattern.
	/// We use the TinyIoC container here as implemetation of the ServiceLocator.
	/// 
	/// Use methods Container.Register... to bind interfaces/abstract classes to implementations.
	/// 
	/// Container.Current is a static object and persist during the whole app lifetime
	/// </summary>
	public static class ServiceProvider
	{
		/// <summary>
		/// Must be set, through Init or directly, before any other member is used, because every
		/// member dereferences it.
		/// </summary>
		public static TinyIoCContainer Container {
			get;
			set;
		}

		public static void Init ()
		{
			// Keeps a container that was assigned earlier, so calling Init again never replaces
			// registrations already made.
			if (Container == null)
				Container = TinyIoCContainer.Current;
		}

		public static void Register (Type aType)
		{
			Container.Register (aType);
		}

		public static void RegisterAsSingleton (Type aType)
		{
			// The container then hands out one shared instance for this type.
			Container.Register (aType).AsSingleton ();
		}

		public static void Register <RegisterType, RegisterImplementation> ()
			where RegisterType : class
			where RegisterImplementation : class, RegisterType
		{
			Container.Register<RegisterType,RegisterImplementation> ();
		}

		public static ResolveType Resolve<ResolveType> () where ResolveType : class
		{
			return Container.Resolve<ResolveType> ();
		}

		public static object Resolve (Type resolveType)
		{
			return Container.Resolve (resolveType);
		}

		public static void Register<RegisterType>(Func<TinyIoCContainer,NamedParameterOverloads,RegisterType> factory) where RegisterType : class
		{
			Container.Register (factory);
		}
	}
}

// Replacement of the TinyIoC container (namespace TinyIoC) as far as this project calls it:
// Current, Register(Type).AsSingleton(), Register<T,TImpl>(), Register<T>(factory), Resolve<T>(), Resolve(Type).
using System;
using System.Collections.Generic;
using System.Linq;

namespace TinyIoC
{
	public class NamedParameterOverloads : Dictionary<string, object> { }

	public class TinyIoCResolutionException : Exception
	{
		public TinyIoCResolutionException(Type type, Exception inner = null)
			: base("Unable to resolve type: " + type.FullName, inner) { }
	}

	public sealed class TinyIoCContainer
	{
		public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

		readonly Dictionary<Type, RegisterOptions> registrations = new Dictionary<Type, RegisterOptions>();

		public sealed class RegisterOptions
		{
			internal Func<TinyIoCContainer, object> Create;
			internal bool Singleton;
			internal object Instance;

			/// <summary>All resolves of this registration share the first instance made.</summary>
			public RegisterOptions AsSingleton()
			{
				Singleton = true;
				return this;
			}
		}

		/// <summary>A concrete type registered as itself; a new instance per resolve until AsSingleton.</summary>
		public RegisterOptions Register(Type registerType) => Add(registerType, c => c.Construct(registerType), false);

		/// <summary>Like TinyIoC, an interface or abstract type registered with an implementation resolves to one instance.</summary>
		public RegisterOptions Register<RegisterType, RegisterImplementation>() where RegisterType : class where RegisterImplementation : class, RegisterType
			=> Add(typeof(RegisterType), c => c.Construct(typeof(RegisterImplementation)), typeof(RegisterType).IsInterface || typeof(RegisterType).IsAbstract);

		/// <summary>The factory runs on every resolve.</summary>
		public RegisterOptions Register<RegisterType>(Func<TinyIoCContainer, NamedParameterOverloads, RegisterType> factory) where RegisterType : class
			=> Add(typeof(RegisterType), c => factory(c, new NamedParameterOverloads()), false);

		public ResolveType Resolve<ResolveType>() where ResolveType : class => (ResolveType)Resolve(typeof(ResolveType));

		public object Resolve(Type resolveType)
		{
			RegisterOptions options;
			lock (registrations)
			{
				if (!registrations.TryGetValue(resolveType, out options))
					throw new TinyIoCResolutionException(resolveType);
			}
			try
			{
				if (!options.Singleton)
					return options.Create(this);
				lock (options)
					return options.Instance ?? (options.Instance = options.Create(this));
			}
			catch (Exception e)
			{
				throw new TinyIoCResolutionException(resolveType, e);
			}
		}

		RegisterOptions Add(Type type, Func<TinyIoCContainer, object> create, bool singleton)
		{
			var options = new RegisterOptions { Create = create, Singleton = singleton };
			lock (registrations)
				registrations[type] = options;
			return options;
		}

		/// <summary>Uses the public constructor with the most parameters, each resolved from this container.</summary>
		object Construct(Type type)
		{
			var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
			if (type.IsAbstract || ctor == null)
				throw new TinyIoCResolutionException(type);
			return ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
		}
	}
}

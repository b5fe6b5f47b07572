/*
 * Dependency container contract: register an implementation for a type, and resolve instances by
 * generic type or Type.
 */
using System;

namespace Pelrenia.App.Api.InCab
{
	public interface IServiceProvider
	{
		void Register<RegisterType, RegisterImplementation>() where RegisterType : class where RegisterImplementation : class, RegisterType;

		ResolveType Resolve<ResolveType>() where ResolveType : class;

		object Resolve(Type resolveType);
	}
}

/*
 * Module lifecycle states and the contract ModuleManager drives: init assemblies, register, start,
 * activate and deactivate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrenia.App.Api.InCab
{
	public enum ModuleState
	{
		unknown,
		Initialize,
		Running,
		PrepareForShutdown,
		ShutdownPossible
	}

	public interface IModule
	{
		/// <summary>
		/// State has a setter, so code outside the module may change it.
		/// </summary>
		ModuleState State { get; set;  }

		string Name { get; }

		IEnumerable<ITool> Tools { get; }

		IEnumerable<ICockpitView> CockpitViews { get; }

		object Settings { get; }

		void InitAssemblies();

		void InitTranslation(string languageCode);

		void Register();

		Task Start();

		void OnActivate();

		void OnDeactivate();
	}
}

/*
 * Static registry that drives the module lifecycle. Register records each type as a container
 * singleton, and InitModules resolves those types in registration order and stores them.
 * RegisterModules, StartModules, ActivateModules and DeactivateModules then run each stage over
 * that stored list, so they do nothing before InitModules. Reset clears both lists but leaves the
 * container registrations in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelrenia.App.Api.InCab
{
	public static class ModuleManager
	{
		private static IList<Type> _moduleTypes = new List<Type>();
		private static IList<IModule> _modules = new List<IModule>();

		public static IList<IModule> All => _modules;

		static ILogger _logger;

		/// <summary>
		/// Starts with an empty handler, so it can be invoked without a null check even when no one
		/// subscribes.
		/// </summary>
		public static event Action<string> ModuleStarting = name => { };

		public static void Reset()
		{
			_modules.Clear ();
			_moduleTypes.Clear ();
		}

		public static void Register(Type moduleType)
		{
			_moduleTypes.Add(moduleType);

			ServiceProvider.RegisterAsSingleton(moduleType);
		}

		public static void InitModules()
		{
			foreach (var moduleType in _moduleTypes)
			{
				var module = ServiceProvider.Resolve(moduleType) as IModule;

				module.InitAssemblies ();

				_modules.Add (module);
			}
		}

		public static void RegisterModules()
		{
			foreach (var module in _modules)
			{
				module.Register ();
			}
		}

		public static async Task StartModules()
		{
			foreach (var module in _modules)
			{
				if (module != null) {
					Logger.Log ("Starting " + module.Name + ".", Severity.Info);

					ModuleStarting (module.Name);

					try {
						// Modules start one after another; a failure is logged and rethrown, so
						// later modules never start.
						await module.Start();
					} catch (Exception e) {
						Logger.Log ("Error starting " + module.Name + ":", Severity.Error);
						Logger.Log (e, Severity.Error);
						throw;
					} 
				}
			}
		}

		public static void ActivateModules()
		{
			foreach (var module in All) {
					module.OnActivate();
			}
		}
			
		public static void DeactivateModules()
		{
			// Deactivation runs in reverse order. Each failure, including one from resolving the
			// logger, is collected so the remaining modules still deactivate, and all failures are
			// thrown together at the end.
			var exceptions = new List<Exception>();

			ILogger logger = null;
			try {
				logger = Logger;
			} catch (Exception exc) {
				exceptions.Add (exc);
			}

			foreach (var module in All.Reverse()) {
				try {
					module.OnDeactivate(); 
				} catch (Exception exc) {
					exceptions.Add (exc);

					if (logger != null) {
						logger.Log (string.Format ("Exception on deactivating module {0}. Message: {1}.", module?.Name, exc.Message), Severity.Error);
					}
				}
			}

			if (exceptions.Count > 0) {
				throw new AggregateException (exceptions);     
			}
		}

		/// <summary>
		/// Resolved on first use and cached.
		/// </summary>
		private static ILogger Logger
		{
			get
			{
				if (_logger == null) {
					_logger = ServiceProvider.Resolve<ILogger> ();
				}

				return _logger;
			}
		}
	}
}

/*
 * Base IModule with no-op hooks, empty tools and views, and null Settings, so subclasses supply
 * only Name and Start.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrenia.App.Api.InCab
{
	public abstract class Module : IModule
	{
		public ModuleState State { get; set; }

		public abstract string Name { get; }

		public virtual void Register() { }

		public virtual void InitAssemblies() { }

		public virtual void InitTranslation(string languageCode) { }

		public abstract Task Start();

		public virtual void OnActivate() { }

		public virtual void OnDeactivate() { }

		/// <summary>
		/// yield break gives an empty sequence rather than null, so callers can enumerate it
		/// without a null check.
		/// </summary>
		public virtual IEnumerable<ITool> Tools {
			get {
				yield break;			
			}
		}

		public virtual IEnumerable<ICockpitView> CockpitViews {
			get {
				yield break;			
			}
		}

		public virtual object Settings
		{
			get
			{
				return null;
			}
		}
	}
}

/*
 * Contract for a cockpit view built by Create and removed by Destroy.
 */
namespace Pelrenia.App.Api.InCab
{
	public interface ICockpitView
	{
		object Create();
		void Destroy();
		bool DisplayOnRight { get; }
	}
}

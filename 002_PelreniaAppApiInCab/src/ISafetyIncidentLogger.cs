/*
 * Contract for recording a safety incident identified by a string key.
 */
namespace Pelrenia.App.Api.InCab
{
	public interface ISafetyIncidentLogger
	{
		void LogIncident(string key);
	}
}

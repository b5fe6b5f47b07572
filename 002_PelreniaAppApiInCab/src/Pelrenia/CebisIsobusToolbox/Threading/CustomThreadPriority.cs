/*
 * Thread priority enum with only an unknown value.
 */
namespace Pelrenia.CebisIsobusToolbox.Threading
{
	public enum CustomThreadPriority
	{
		unknown,
	}
}

// Replacement of PerpetualEngine.SimpleTimer as far as this project calls it: one repeating timer per instance.
using System;
using System.Threading;

namespace PerpetualEngine;

public class SimpleTimer
{
	/// <summary>Makes the timers; a host may put its own factory here.</summary>
	public static Func<SimpleTimer> Create = () => new SimpleTimer();

	Timer timer;

	/// <summary>No app life cycle runs here, so timers never pause in the background anyway.</summary>
	public void DisableAutomaticBackgroundHandling()
	{
	}

	/// <summary>Runs action every interval until Clear, replacing an earlier schedule. With forceMainThread
	/// it runs on the synchronization context of the caller, where there is one.</summary>
	public void Repeat(TimeSpan interval, Action action, bool forceMainThread = true)
	{
		var context = forceMainThread ? SynchronizationContext.Current : null;
		lock (this)
		{
			timer?.Dispose();
			timer = new Timer(_ =>
			{
				if (context != null)
					context.Post(__ => action(), null);
				else
					action();
			}, null, interval, interval);
		}
	}

	public void Clear()
	{
		lock (this)
		{
			timer?.Dispose();
			timer = null;
		}
	}
}

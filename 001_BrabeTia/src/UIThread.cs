using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrabeTia;

/// Runs work on the UI thread. The host sets Context to its UI thread's context; without one the work runs at once.
public static class UIThread
{
    public static SynchronizationContext Context { get; set; }

    public static Task Run(Action action) => Run(() =>
    {
        action();
        return Task.CompletedTask;
    });

    public static Task Run(Func<Task> action)
    {
        if (Context == null || SynchronizationContext.Current == Context)
            return action();

        var done = new TaskCompletionSource();
        Context.Post(async _ =>
        {
            try
            {
                await action();
                done.SetResult();
            }
            catch (Exception e)
            {
                done.SetException(e);
            }
        }, null);
        return done.Task;
    }
}

using System.Threading.Tasks;

namespace BrabeTia;

/// An alert shown to the user; Confirmed completes when the user answers (true: the first button).
public class AlertResult
{
    readonly TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>();

    public string Title { get; }
    public string Message { get; }
    public string Yes { get; }
    public string No { get; }

    public AlertResult(string title, string message, string yes, string no)
    {
        Title = title;
        Message = message;
        Yes = yes;
        No = no;
    }

    public bool IsAnswered => answer.Task.IsCompleted;

    public Task<bool> Confirmed() => answer.Task;

    /// The user taps a button; an alert without a second button can only be confirmed.
    public void Answer(bool yes) => answer.TrySetResult(yes || No == null);

    public override string ToString() => $"{Title}: {Message} [{Yes ?? "OK"}" + (No == null ? "]" : $" / {No}]");
}

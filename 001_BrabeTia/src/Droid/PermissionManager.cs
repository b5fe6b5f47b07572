/*
 * Asks for runtime permissions one at a time: index is a cursor that skips requests already
 * granted, asks for the next one, and advances when its result arrives.
 */
using Android.Content.PM;
using Android.Runtime;
using System.Collections.Generic;

namespace BrabeTia.Droid;

public class PermissionManager
{
    readonly List<IPermissionRequest> requests = new List<IPermissionRequest>();
    int index = 0;

    public void Add(IPermissionRequest request) => requests.Add(request);

    void CheckNextPermission(CasActivity activity)
    {
        while (index < requests.Count && requests[index].CheckSelfPermission(activity))
            index++;

        if (index < requests.Count)
            requests[index].RequestPermission(activity, index + 1); // zero is reserved for a calling activity
    }

    public void Start(CasActivity activity) => CheckNextPermission(activity);

    public void TryRestart(CasActivity activity)
    {
        // Restarts only after a full pass, so a request still waiting for its result is not asked
        // again.
        if (index >= requests.Count)
        {
            index = 0;
            Start(activity);
        }
    }

    public void OnRequestPermissionsResult(CasActivity activity, int requestCode, string[] permissions,
        [GeneratedEnum] Permission[] grantResults)
    {
        // The request code was index + 1, so subtracting one finds the asking request; for
        // example, code 2 maps to requests[1].
        requests[requestCode - 1].CheckPermissionResult(grantResults);

        index++;
        CheckNextPermission(activity);
    }
}

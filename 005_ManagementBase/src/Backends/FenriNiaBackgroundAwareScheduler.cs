/*
 * Update scheduler that stops its timer when the app enters the background and starts it again in
 * the foreground, by hooking Stop and Start to the message bus events in the constructor.
 */
namespace ManagementBase.Backends
{
    public class FenriNiaBackgroundAwareScheduler : FenriNiaUpdateScheduler
    {
        public FenriNiaBackgroundAwareScheduler(FenriNiaConnectionInformation connectionInformation, params FenriNiaUpdater[] updaters) : base(connectionInformation, updaters)
        {
           BrabeTia.MessageBusBase.OnEnterBackground += Stop;
           BrabeTia.MessageBusBase.OnEnterForeground += Start;
        }

        public override void Dispose()
        {
            // Unhooking before base disposal stops a later foreground event from calling Start and
            // scheduling the timer again.
            BrabeTia.MessageBusBase.OnEnterBackground -= Stop;
            BrabeTia.MessageBusBase.OnEnterForeground -= Start;

            base.Dispose();
        }
    }
}

/*
 * Date and duration item for a DokumentationsForm that ties its timer to TaskManagement. Start may
 * stop other running tasks after asking the user, then notifies active plugins and starts the
 * task. The timer starts only if TaskManagement succeeds. Start, stop and duration changes save a
 * draft or notify plugins, and stopping goes through TaskManagement before the timer stops.
 */
using System;
using BrabeTia.InputForm;
using System.Threading.Tasks;
using ManagementBase;
using System.Linq;
using ManagementBase.Data;
using Pflanzenbau.Data;
using BrabeTia;

namespace Pflanzenbau
{
	public class TaskDuration : DatumDauerItem
	{
		private PflanzenbauDokumentation Dokumentation => Buchung.Data;
		/// <summary>
		/// Assumes the parent form is a DokumentationsForm; the casts give null otherwise.
		/// </summary>
		private PflanzenbauOffeneBuchung Buchung => (ParentForm as DokumentationsForm).OffenePflanzenbauBuchung;

		public TaskDuration() : base("DatumDauer")
		{
			Started += SaveDraft;
			Stopped += SaveDraft;

			DurationValueChanged += a => DokumentationsForm.Plugins.GetActive().ForEach(p =>
				p.TaskDurationChanged(ParentForm as DokumentationsForm, DurationValue));
		}

		void SaveDraft()
		{
			(ParentForm as DokumentationsForm).SaveDraft();
		}

		public override async Task<bool> Start()
		{
			if(SharedManagementApp.Instance.HasRunningTasks())
			{
				foreach(var task in SharedManagementApp.Instance.RunningTasks())
				{
					// Matching Ids mean this booking is the running task, so Start reports success
					// without plugins or TaskManagement.
					if(Buchung.Id == task.Id)
						// nothing to do, as the task is already running
						return true;
				}
				// there is already a different task running
				if(await BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.AuftragAnhalten, Translate.NeueDokumentationStarten, ManagementBase.Translate.Ja, ManagementBase.Translate.Nein).Confirmed())
				{
					await TaskManagement.Instance.StopAllTasks();
					BrabeTia.SharedApp.Analytics.TrackEvent("documentation", "tracking_auto_stopped");
				}
				else
				{
					// The user declined, so the other task keeps running and nothing here starts.
					return false;
				}

			}

			DokumentationsForm.Plugins.GetActive().ForEach(p =>
				p.TaskStart(ParentForm as DokumentationsForm));

			return await StartWithTaskManagement();
		}

		private async Task<bool> StartWithTaskManagement()
		{
			// An already running timer counts as success, so TaskManagement is not asked to start
			// the task again.
			if(IsTimerRunning)
				return true;
			// Awaiting a multicast delegate gives only the last handler's task, so more than one
			// handler is refused rather than waiting on just one.
			if(TaskManagement.Instance.StartTask.GetInvocationList().Count() > 1)
			{
				throw new NotImplementedException("Task.WaitAll or something similar is not enough. We would need to signal and handle actually started/stopped seperately");
			}
			// The && means the timer starts only if TaskManagement returns true for the task.
			return await TaskManagement.Instance.StartTask(Dokumentation) && await base.Start();
		}

		public async override void Stop()
		{
			if(TaskManagement.Instance.StopTask.GetInvocationList().Count() > 1)
			{
				throw new NotImplementedException("Task.WaitAll or something similar is not enough. We would need to signal and handle actually started/stopped seperately");
			}

			// The timer stops only if TaskManagement confirms the stop; otherwise it keeps
			// running.
			if(await TaskManagement.Instance.StopTask(Dokumentation))
			{
				base.Stop();
			}
		}

		/// <summary>
		/// Same steps as Stop but returns a Task, so callers can await the stop.
		/// </summary>
		public async Task StopAsync()
		{
			if(TaskManagement.Instance.StopTask.GetInvocationList().Count() > 1)
			{
				throw new NotImplementedException("Task.WaitAll or something similar is not enough. We would need to signal and handle actually started/stopped seperately");
			}

			if(await TaskManagement.Instance.StopTask(Dokumentation))
			{
				base.Stop();
			}
		}


	}
}

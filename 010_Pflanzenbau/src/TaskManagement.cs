using System;
using System.Linq;
using System.Threading.Tasks;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	/// <summary>
	/// Hook points around bookings: an outside task handler (GPS field detection) may veto the start
	/// or stop of a booking's timer and is told when a booking is created, updated or completed.
	/// </summary>
	public class TaskManagement
	{
		public static TaskManagement Instance { get; } = new TaskManagement();

		/// The activity shown for an activity id that the master data no longer knows.
		public static Taetigkeit UnknownActivity = new Taetigkeit { Id = "", Name = ManagementBase.Translate.Unbekannt, AuswahlFelder = new string[0] };

		public Func<PflanzenbauDokumentation, Task<bool>> StartTask = x => Task.FromResult(true);
		public Func<PflanzenbauDokumentation, Task<bool>> StopTask = x => Task.FromResult(true);
		public Func<Stammdatum, Stammdatum> NewCodingDataInserted = s => s;
		public Action<PflanzenbauDokumentation> TaskCreated = x => { };
		public Action<PflanzenbauDokumentation> TaskUpdated = x => { };
		public Action<PflanzenbauDokumentation> TaskCompleted = x => { };

		/// <summary>
		/// Stops the timer of every running open booking; each stop saves its draft.
		/// </summary>
		public async Task StopAllTasks()
		{
			foreach (var buchung in SharedManagementApp.Instance.RunningTasks().OfType<PflanzenbauOffeneBuchung>().ToList())
				await buchung.EditForm.Details.DatumDauer.StopAsync();
		}
	}
}

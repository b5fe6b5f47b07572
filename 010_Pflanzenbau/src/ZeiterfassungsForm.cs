/*
 * Every action only writes the stored start, end or break list and then calls Update, which
 * derives all summaries and the enabled actions from storage. The constructor, Show and refresh
 * also run Update, so running times advance each time. Läuft (started, not ended) and InPause (an
 * open break) are read from storage on every access. Ending needs a confirmation and waits for all
 * bookings to stop before the end is stamped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine.Storage;
using T = ManagementBase.Translate;

namespace Pflanzenbau
{
	/// <summary>
	/// Time recording of the working day: start, breaks and end. Gross time runs from the start,
	/// net time is gross time minus the breaks. The day stays in the storage group "Zeiterfassung"
	/// until the next start; ending it stops all running bookings.
	/// </summary>
	public class ZeiterfassungsForm : Form
	{
		readonly SimpleStorage storage = SimpleStorage.EditGroup("Zeiterfassung");
		readonly LabelItem beginn = new LabelItem(T.Beginn);
		readonly LabelItem brutto = new LabelItem(T.Bruttoarbeitszeit);
		readonly LabelItem pausen = new LabelItem(T.Pausen);
		readonly LabelItem netto = new LabelItem(T.Nettoarbeitszeit);
		readonly TextItem tagesnotiz = new TextItem("", true);
		readonly ActionItem startAction, pauseAction, endAction;

		public ZeiterfassungsForm() : base(T.Zeiterfassung)
		{
			Icon = AppIcon.pflanzenbau_time_L;
			AddAll(beginn, brutto, pausen, netto);
			AddHeadline(T.Tagesnotiz);
			Add(tagesnotiz);
			tagesnotiz.Value = storage.Get("tagesnotiz");
			// Each edit is stored at once; only a new start clears the note.
			tagesnotiz.ValueChanged += () => storage.Put("tagesnotiz", tagesnotiz.Value);

			startAction = new ActionItem(T.Start, StartArbeitstag) { Icon = AppIcon.start_task_dark };
			pauseAction = new ActionItem(T.Pausen, PauseUmschalten);
			endAction = new ActionItem(T.ArbeitstagBeenden, ArbeitstagBeenden) { Icon = AppIcon.check_dark };
			FormActionItems.AddRange(new[] { startAction, pauseAction, endAction });
			Show += Update;
			OnRefresh = Update;
			Update();
		}

		DateTime? Beginn { get => storage.Get<DateTime?>("beginn"); set => storage.Put("beginn", value); }
		DateTime? Ende { get => storage.Get<DateTime?>("ende"); set => storage.Put("ende", value); }

		/// Start and end of each break; the end is null while the break lasts.
		List<DateTime?[]> Pausenliste { get => storage.Get("pausen", new List<DateTime?[]>()); set => storage.Put("pausen", value); }

		public bool Läuft => Beginn.HasValue && !Ende.HasValue;
		public bool InPause => Läuft && Pausenliste.Any(p => p[1] == null);

		void StartArbeitstag()
		{
			// A new start drops the previous day's end, breaks and note.
			Beginn = DateTime.Now;
			Ende = null;
			Pausenliste = new List<DateTime?[]>();
			tagesnotiz.Value = "";
			Update();
		}

		void PauseUmschalten()
		{
			var liste = Pausenliste;
			// At most one break is open, since a break is added only outside a break, so the open
			// one is the last.
			if (InPause)
				liste.Last()[1] = DateTime.Now;
			else
				liste.Add(new DateTime?[] { DateTime.Now, null });
			// The edited list goes back to storage through the setter.
			Pausenliste = liste;
			Update();
		}

		async void ArbeitstagBeenden()
		{
			if (!await SharedApp.Screen.ShowAlertMessage(T.ArbeitstagBeenden, T.ArbeitstagBeendenMessage, T.Ja, T.Nein).Confirmed())
				return;
			// Bookings stop before the end time is taken.
			await TaskManagement.Instance.StopAllTasks();
			var ende = DateTime.Now;
			// A break still running ends with the day.
			var liste = Pausenliste;
			liste.Where(p => p[1] == null).ToList().ForEach(p => p[1] = ende);
			Pausenliste = liste;
			Ende = ende;
			Update();
		}

		void Update()
		{
			var ende = Ende ?? DateTime.Now;
			var liste = Pausenliste;
			// An open break counts up to the day's end, or now; e.g. 12:00–12:30 plus one open
			// since 15:00 gives 40 min at 15:10.
			var pausenDauer = TimeSpan.FromTicks(liste.Sum(p => ((p[1] ?? ende) - p[0].Value).Ticks));
			// Without a start, gross time is zero.
			var bruttoDauer = Beginn.HasValue ? ende - Beginn.Value : TimeSpan.Zero;

			beginn.Summary = Beginn?.ToString("g");
			brutto.Name = Läuft ? T.BruttoBisher : T.Bruttoarbeitszeit;
			brutto.Summary = Dauer(bruttoDauer);
			pausen.Summary = liste.Any() ? string.Format(T.PausenSummary, liste.Count, Dauer(pausenDauer)) : T.NochKeinePauseBegonnen;
			netto.Name = Läuft ? T.NettoBisher : T.Nettoarbeitszeit;
			netto.Summary = Dauer(bruttoDauer - pausenDauer);

			startAction.Enabled = !Läuft;
			pauseAction.Enabled = endAction.Enabled = Läuft;
			// During a break the action ends it and shows the start icon.
			pauseAction.Name = InPause ? T.PauseBeenden : T.Pausen;
			pauseAction.Icon = InPause ? AppIcon.start_task_dark : AppIcon.pause_task_dark;
		}

		/// <summary>
		/// Hours use TotalHours so durations over 24 h keep counting, e.g. 25 h 5 min gives 25 and
		/// 5.
		/// </summary>
		static string Dauer(TimeSpan dauer) => string.Format(T.ZeitStundenMinuten, (int)dauer.TotalHours, dauer.Minutes);
	}
}

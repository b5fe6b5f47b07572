using System;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;

namespace ManagementBase
{
	/// <summary>
	/// Root screen "Dokumentationen": planned bookings, open bookings (drafts) and the last finished
	/// documentations, rebuilt whenever it becomes visible; the "new" action opens the choice of what
	/// to document.
	/// </summary>
	public abstract class DokumentationsOverviewForm : Form
	{
		const int LetzteBuchungenAnzahl = 10;

		readonly PlanbuchungsGroup planbuchungen;
		readonly UnsentGroup offeneBuchungen = new UnsentGroup(Translate.OffeneAufträgeBuchung);
		readonly GroupItem letzteBuchungen = new GroupItem(Translate.LetzteBuchungen);
		readonly LabelItem keineDokumentationen = new LabelItem(Translate.JetztDokumentieren, Translate.EsSindNochKeineDokumentationenVorhandenÜberTapAufKannEineNeueDokumentationAngelegtWerden) { LongSummary = true };

		protected DokumentationsOverviewForm() : base(Translate.Dokumentationen)
		{
			FormActionItems.Add(new ActionItem(Translate.Neu, () => Open(CreateDokumentationAuswahlForm(null))));
			planbuchungen = CreatePlanbuchungsGroup();
			Enter += Update;
			Show += Update;
		}

		/// The form that starts a new documentation, for the given field or none (null).
		public abstract Form CreateDokumentationAuswahlForm(string schlagId);

		protected virtual PlanbuchungsGroup CreatePlanbuchungsGroup()
		{
			var group = new PlanbuchungsGroup();
			group.Init();
			return group;
		}

		void Update()
		{
			Clear();
			planbuchungen.Init();
			if (planbuchungen.Count > 0)
			{
				Add(planbuchungen);
				planbuchungen.Show();
			}
			offeneBuchungen.UpdateActionItems();
			if (offeneBuchungen.Count > 0)
				Add(offeneBuchungen);
			letzteBuchungen.Clear();
			if (FinishedDocumentations.Instance != null)
				letzteBuchungen.AddAll(FinishedDocumentations.Instance.Reverse().Take(LetzteBuchungenAnzahl));
			if (letzteBuchungen.Count > 0)
				Add(letzteBuchungen);
			if (Count == 0)
				Add(keineDokumentationen);
		}

		/// Opens the booking's edit form above the form holding the list; a booking whose form can't be
		/// built (e.g. its master data is gone) is reported to the user.
		internal static void OpenBuchung(Form from, BuchungsState buchung)
		{
			Form form;
			try
			{
				form = buchung.CreateEditForm();
			}
			catch (Exception e)
			{
				Report.Warning("open booking " + buchung.Id, e);
				SharedApp.Screen.ShowAlertMessage(Translate.OeffnenFehlgeschlagen, Translate.DocumentationCouldNotBeOpend);
				return;
			}
			from.Open(form);
		}
	}

	/// <summary>The open bookings (drafts not sent yet), newest first.</summary>
	public class UnsentGroup : GroupItem
	{
		public UnsentGroup(string title) : base(title)
		{
		}

		public void UpdateActionItems()
		{
			Clear();
			foreach (var buchung in SharedManagementApp.Instance.OpenDocumentations.Where(b => b.IsIntact).OrderByDescending(b => b.Zeitpunkt))
				Add(new ActionItem(buchung.Name, () => DokumentationsOverviewForm.OpenBuchung(ParentForm, buchung))
				{
					Summary = buchung.Summary,
					LongSummary = true,
					Data = buchung
				});
		}
	}

	/// <summary>The planned bookings of SharedManagementApp.Planbucher, each opening a new documentation.</summary>
	public class PlanbuchungsGroup : GroupItem
	{
		public PlanbuchungsGroup() : base(Translate.NeueAufträge)
		{
		}

		public void Init()
		{
			Clear();
			var planbucher = SharedManagementApp.Instance.Planbucher;
			if (planbucher == null)
				return;
			foreach (var buchung in planbucher.PlannedDocumentations.Where(b => b.IsIntact))
				InsertActionItem(buchung, new ActionItem(buchung.Name, () => DokumentationsOverviewForm.OpenBuchung(ParentForm, buchung))
				{
					Summary = buchung.Summary,
					LongSummary = true,
					Data = buchung
				});
			Sort();
		}

		/// Called each time the group is put on screen.
		public virtual void Show()
		{
		}

		/// Orders the bookings by date.
		public virtual void Sort()
		{
			var sorted = Items.OrderBy(i => (i.Data as BuchungsState)?.Zeitpunkt).ToList();
			Clear();
			AddAll(sorted);
		}

		protected virtual void InsertActionItem(BuchungsState buchung, ActionItem item)
		{
			AddItem(item);
		}

		protected void AddItem(ActionItem item)
		{
			Add(item);
		}
	}

	/// <summary>The choice of what to document; subclasses add the entries.</summary>
	public class DokumentationAuswahlForm : Form
	{
		public DokumentationAuswahlForm(string title) : base(title)
		{
		}
	}
}

/*
 * Builds a form that lists field cards filtered by the selected farms and harvest year, grouped as
 * all fields, one group per crop, and fields without a crop, plus an item for the field at the
 * current position. SetSchlagkartei rebuilds every item whenever a new Kartei arrives. A null firm
 * marks the placeholder state, in which Update and the location handling return early. Update
 * reads the farm selection, harvest year and sort order, pushes them into each card item, then
 * shows or hides the current-field item. Sort-order changes are followed only between Enter and
 * Exit, and position changes only between Show and Hide.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.Geo;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using ManagementBase;
using ManagementBase.Backends;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
	public class SchlagkarteiForm : Form
	{
		/* Form items */
		private SchlagkarteiKartenItem alleSchläge;
		private SchlagkarteiKartenItem ohneFrucht;
		private List<SchlagkarteiKartenItem> fruchtItems;

		private MultiSelectionItem firm;
		private ErntejahrSelection erntejahrSelection;
		private AktuellerSchlagItem aktuellerSchlag;

		private Schlagkartei schlagkartei;
		private SchlagSortierung schlagSortierung;

		public SchlagkarteiForm(Schlagkartei schlagkartei, SchlagSortierung schlagSortierung)
			: base(Translate.Schlagkartei)
		{
			// Must be assigned before SetSchlagkartei, whose Update call reads
			// schlagSortierung.Value.
			this.schlagSortierung = schlagSortierung;
			SetSchlagkartei(schlagkartei);

			// Kept for the app's lifetime, so a new Kartei rebuilds the form also after it was left.
			MessageBus.OnNewKartei += SetSchlagkartei;
			Enter += OnEnter;
			Exit += OnExit;

			Show += ActivateLocationUpdates;
			Hide += DeactivateLocationUpdates;

            OnRefresh = ManagementBase.SharedManagementApp.Instance.DataCenter.ManuellRefresh;
        }

		void OnEnter()
		{
			// Added on every Enter and removed on Exit, so repeated visits do not stack handlers.
			schlagSortierung.ValueChanged += UpdateSortierung;
			// The sort order may have changed in the settings before this form was first entered.
			Update();
		}

		void UpdateSortierung(SchlagSortierung.Option option)
		{
			Update();
		}

		void OnExit()
		{
			schlagSortierung.ValueChanged -= UpdateSortierung;
		}

		void ActivateLocationUpdates()
		{
			// Pushes the last known position at once, so the current-field item does not wait for
			// the next movement.
			if (LocationManager.LastPosition != null)
				UpdateLocation(LocationManager.LastPosition);
			LocationManager.OnPositionChanged += UpdateLocation;
		}

		void DeactivateLocationUpdates()
		{
			LocationManager.OnPositionChanged -= UpdateLocation;
		}

		void UpdateLocation(Coordinate s)
		{
			try
			{
				if (firm == null)
					return;
				UpdateAktuellerSchlag();
			}
			catch (System.Exception ex)
			{
				// Attaches context and rethrows with throw; so the original stack trace is kept.
				ex.Data["Details"] = "Location Update failed.";
				throw;
			}
		}

		void SetSchlagkartei(Kartei kartei)
		{
			if (firm != null)
				firm.TryClose();
			// A Kartei of another type becomes null here and leads to the placeholder branch.
			var newSchlagkartei = kartei as Schlagkartei;

			// Ensure that the Clear call is analog to the AddAll calls in the Form constructor
			Clear(); // FormItems have to be recreated anyway, because Names have changed.
			schlagkartei = newSchlagkartei;

			// Without a Kartei or current harvest year only a placeholder is shown; without firm,
			// Update and the location updates do nothing.
			if (newSchlagkartei == null || newSchlagkartei.AktuellesErntejahr == null)
			{
				firm = null;
				Add(new LabelItem(Translate.KeineSchlagkarteiDatenVorhanden));

				ManagementBase.Backends.Backend backend = ManagementBase.SharedManagementApp.Instance.DataCenter.ActiveBackend;
				if (backend != null && backend.UpdateInProgress)
					Add(new LabelItem(Translate.DownloadingDotDotDot));

				return;
			}

			aktuellerSchlag = new AktuellerSchlagItem();

			// Card items and firm must exist before CreateErntejahrauswahl, which reads
			// firm.CurrentSelection.
			CreateKartenItems();
			firm = CreateBetriebsauswahl();
			CreateErntejahrauswahl(newSchlagkartei);

			// Registered after the picker's own handler in CreateBetriebsauswahl, so the selection
			// is stored before the years and lists are recomputed for the new farm set.
			firm.Exit += () => // Update options on exit
			{
				RefreshErntejahrOptions();
				Update();
			};

			AddHeadline(Translate.Filter);
			Add(firm);
			Add(erntejahrSelection);
			AddSpacing();
			Add(alleSchläge);
			// Without crops the group is not added, and ohneFrucht stays off the form, though
			// Update still refreshes it.
			if (newSchlagkartei.Früchte.Count > 0)
			{
				var fruchtItem = new GroupItem(Pflanzenbau.Translate.Frucht);
				fruchtItem.AddAll(fruchtItems);
				fruchtItem.Add(ohneFrucht);

				Add(fruchtItem);
			}

			Update();
		}

		MultiSelectionItem CreateBetriebsauswahl()
		{
			SimpleStorage store = SimpleStorage.EditGroup("KarteiBetriebsSelection");
			// Deselected names are stored rather than selected ones, so a farm not seen before
			// starts selected.
			var deselectedNames = store.Get<List<string>>("deselected-names") ?? new List<string>();
			IEnumerable<SelectableItem> betriebSelectableItems = schlagkartei.Betriebe.Select(b => new SelectableItem(b, SelectableItem.SelectionStyle.MultiItems) { Selected = !deselectedNames.Contains(b) });

			// The singular label is used when exactly one farm exists.
			MultiSelectionItem firm = new MultiSelectionItem(schlagkartei.Betriebe.Count == 1 ? ManagementBase.Translate.Betrieb : ManagementBase.Translate.Betriebe, betriebSelectableItems, true) {LongSummary = true };
			firm.Exit += () =>
			{
				store.Put("deselected-names", firm.SelectableItems.Where(i => !i.Selected).Select(s => s.Name).ToList());
			};
			return firm;
		}

		void CreateErntejahrauswahl(Schlagkartei kartei)
		{
			// Created once and reused across rebuilds, so its ValueChanged handler is attached
			// only once.
			if (erntejahrSelection == null)
			{
				erntejahrSelection = new ErntejahrSelection("ErntejahrSelection");
				erntejahrSelection.ValueChanged += _ => Update();
			}

			RefreshErntejahrOptions();
		}

		void RefreshErntejahrOptions()
		{
			erntejahrSelection.DefaultErntejahr = schlagkartei.AktuellesErntejahr;
			// Years come only from cards of the selected farms; with none selected, the option
			// list is empty.
			erntejahrSelection.Update(schlagkartei.GetErntejahre(firm.CurrentSelection.Select(s => s.Name)));
			erntejahrSelection.UpdateSummary();
		}

		void Update()
		{
			if (firm == null)
				return;

			var currentBetriebe = firm.CurrentSelection.Select(s => s.Name).ToList();
			// Null when no year is selected, and passed on to the items as such.
			var erntejahr = erntejahrSelection.CurrentSelection?.Name;
			SchlagSortierung.Option sorting = schlagSortierung.Value;

			foreach (SchlagkarteiKartenItem item in fruchtItems)
				item.Update(schlagkartei, currentBetriebe, erntejahr, sorting);

			alleSchläge.Update(schlagkartei, currentBetriebe, erntejahr, sorting);
			ohneFrucht.Update(schlagkartei, currentBetriebe, erntejahr, sorting);

			UpdateAktuellerSchlag();
		}

		void CreateKartenItems()
		{
			fruchtItems = schlagkartei.Früchte.Select(frucht => (SchlagkarteiKartenItem)new SchlägeMitFruchtItem(frucht)).ToList();
			alleSchläge = new AlleSchlägeItem();
			ohneFrucht = new SchlägeOhneFruchtItem();
		}

		void UpdateAktuellerSchlag()
		{
			if (DataRetriever.ManagementData == null)
				return;

			Coordinate position = LocationManager.LastPosition;
			// Candidates come from alleSchläge.Karten, which covers only the currently filtered
			// fields, so alleSchläge must be updated first, as Update does.
			aktuellerSchlag.Update(position, alleSchläge.Karten, schlagkartei, schlagSortierung.Value);
			if (!aktuellerSchlag.HasSchlag && Contains(aktuellerSchlag))
				Remove(aktuellerSchlag);
			if (aktuellerSchlag.HasSchlag && !Contains(aktuellerSchlag))
				Insert(IndexOf(erntejahrSelection) + 1, aktuellerSchlag);
		}
	}
}

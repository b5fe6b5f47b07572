/*
 * Drives the tank-filling form. The user types the area to mix for and the litres already in the
 * tank, and each change is pushed to the controller. The controller recomputes the amounts and
 * writes rounded values back through RestMenge and AnmischFläche. Carriers appear as selectable
 * rows with computed amounts and a running total. Every other product must be ticked before
 * finishing hands control back to the controller. The property setters detach the change handlers
 * while writing, so the controller's own updates do not bounce back into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine;

namespace Pflanzenbau
{
	class AssistFüllenForm: ElledorForm
	{
		ElledorController controller;

		DoubleEntryItem flächenItem;
		DoubleEntryItem restmengeItem;

		LabelItem gesamt;

		GroupItem trägermittel;
		GroupItem mittel;

		public AssistFüllenForm(ElledorController controller): base(Translate.Befüllen)
		{
			this.controller = controller;
			// A Fassfüllung of 0 tells the controller's next recalculation to derive the fill from
			// the selected area again.
			controller.Fassfüllung = 0;

			Add(new HeadlineItem(Translate.Anmischfläche));
			Add(flächenItem = new DoubleEntryItem(Translate.ha, 0));

			Add(new HeadlineItem(Translate.Restmenge));
			Add(restmengeItem = new DoubleEntryItem(Translate.Liter, 0));
			EnableNotification();

			trägermittel = new GroupItem(Translate.Fassfüllung);

			foreach (var mref in controller.TrägerMittel)
			{
				var m = DataRetriever.GetMittel(mref.MittelId);
				var item = new SelectableItem(m.Name, new MittelParam { Mref = mref, Mittel = m, Menge = 0}) { LongSummary = false };
				// Ticking or unticking a carrier changes the total, because only selected carriers
				// are summed.
				item.SelectionChanged += obj => BerechneFüllstand();
				trägermittel.Add(item);
			}
			trägermittel.Add(new SpaceItem(4));
			gesamt = new LabelItem("<b>" + Translate.Gesamtfüllstand + "</b>", false);
			trägermittel.Add(gesamt);

			Add(trägermittel);

			mittel = new GroupItem(Translate.Mittelmenge);
			foreach (var mref in controller.MittelReferences)
			{
				var m = DataRetriever.GetMittel(mref.MittelId);
				// Carriers are shown only in the first group, so they are left out here.
				if (!controller.TrägerMittel.Contains(mref))
					mittel.Add(new SelectableItem(m.Name.Ellipsis(25), mref) { LongSummary = false });
			}
			Add(mittel);

			FormActionItems.Add(new ActionItem(Translate.Füllen, FertigStellen) { Icon = AppIcon.check_dark});

			// Keeps the screen on while this form is visible and releases it when the form is
			// hidden.
			Show += () => SharedApp.Screen.ScreenOnManager.EnableFor(this).Wait();
			Hide += () => SharedApp.Screen.ScreenOnManager.DisableFor(this).Wait();
		}

		void EnableNotification()
		{
			restmengeItem.ValueChanged += SetControllerRestMengen;
			flächenItem.ValueChanged += SetControllerAnmischFläche;
		}
		void DisableNotification()
		{
			restmengeItem.ValueChanged -= SetControllerRestMengen;
			flächenItem.ValueChanged -= SetControllerAnmischFläche;
		}

		public void BerechneFüllstand()
		{
			// Total is the residual in the tank plus the amounts of the ticked carriers, e.g. 200
			// L residual with carriers of 500 and 300 ticked gives 1000.
			var sum = restmengeItem.Value + trägermittel.OfType<SelectableItem>().Where(i => i.Selected).Sum(i => (i.Data as MittelParam).Menge);
			gesamt.Summary = ElledorController.Round(sum, 3).ToString();
		}

		void FertigStellen()
		{
			// Finishing is refused while any non-carrier product is unticked; carriers themselves
			// need not be ticked.
			if (mittel.Count(i => !(i as SelectableItem).Selected) > 0)
			{
				SharedApp.Screen.ShowAlertMessage(Translate.Fehler, Translate.NichtAlleMittelGefüllt);
				return;
			}
			controller.FertigStellen();
		}

		void SetControllerRestMengen()
		{
			controller.RestMenge = restmengeItem.Value;
		}
		void SetControllerAnmischFläche()
		{
			controller.AnmischFläche = flächenItem.Value;
		}

		public double RestMenge
		{
			get { return restmengeItem.Value; }
			set
			{
				double rounded = ElledorController.Round(value, 3);
				// Writes only when the rounded value differs by more than EPSILON, and detaches
				// the handlers during the write so the controller is not called back and
				// recalculated.
				if (Math.Abs(restmengeItem.Value - rounded) > ElledorController.EPSILON)
				{
					DisableNotification();
					restmengeItem.Value = rounded;
					EnableNotification();
				}
			}
		}
		public double AnmischFläche
		{
			get { return flächenItem.Value; }
			set
			{
				double rounded = ElledorController.Round(value, 3);
				if (Math.Abs(flächenItem.Value - rounded) > ElledorController.EPSILON)
				{
					DisableNotification();
					flächenItem.Value = rounded;
					EnableNotification();
				}
			}
		}

		public IEnumerable<SelectableItem> TrägermittelItems
		{
			get { return trägermittel.OfType<SelectableItem>(); }
		}

		public IEnumerable<SelectableItem> MittelItems
		{
			get { return mittel.OfType<SelectableItem>(); }
		}
	}
}

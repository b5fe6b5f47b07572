/*
 * Form for creating a new Schlag. The name and a positive area in hectares are required; a current
 * Frucht is optional. The send flow first rejects a name that already exists. The base class then
 * builds and stores the Schlag, and the new Schlag is added to the SchlagSelection after the
 * parent form closes.
 */
using System;
using Pflanzenbau.Data;
using BrabeTia.InputForm;
using ManagementBase;
using BrabeTia;
using System.Linq;

namespace Pflanzenbau
{
	public class AddNewSchlagForm : AddNewStammdatumForm
	{
		private readonly TextItem nameEntry;
		private readonly DoubleEntryItem flächeEntry;
		private readonly SingleSelectionItem aktuelleFruchtEntry;
		private readonly SchlagSelection schlagSelection;

		public AddNewSchlagForm(SchlagSelection schlagSelection) : base(Translate.SchlagAnlegen)
		{
			nameEntry = new TextItem(Translate.SchlagName, false);
			flächeEntry = new DoubleEntryItem(Translate.Fläche + " (" + Translate.ha + ")");
			aktuelleFruchtEntry = new SingleSelectionItem(Translate.AktuelleFrucht, 
				DataRetriever.GetFrüchte().Select(
					f => new SelectableItem(f.Name, f, SelectableItem.SelectionStyle.MultiSelection)).ToList()
				);
			// No Frucht is preselected, so leaving this field alone creates a Schlag without
			// AktuelleFruechte.
			aktuelleFruchtEntry.CurrentSelection = null;
			this.schlagSelection = schlagSelection;

			AddMandatoryItem(nameEntry);
			AddMandatoryItem(flächeEntry);
			AddOptionalItem(aktuelleFruchtEntry);
		}

		protected override bool IsValid()
		{
			// Zero or a negative area is treated as incomplete input, the same as an empty name.
			return !string.IsNullOrEmpty(nameEntry.Value) && flächeEntry.Value > 0;
		}

		protected override void AfterSend(Stammdatum data)
		{
			ParentForm.Close();
			schlagSelection.AddToReferences((data as Schlag).ToReference());
		}

		protected override Stammdatum CreateStammdatum()
		{
			var newId = Guid.NewGuid().ToString();			
			// The harvest year comes from the current management data and is cast to Int16. Nummer
			// starts as an empty string.
			var neuerSchlag = new Schlag {Name = nameEntry.Value, Erntejahr = (Int16)DataRetriever.ManagementData.AktuellesErntejahr, Id = newId, UUID = newId,
				Flaeche = flächeEntry.Value, Nummer = ""};
			// Only when a Frucht was chosen does the Schlag get a one-element list; otherwise
			// AktuelleFruechte is left as the object initializer set it.
			if(aktuelleFruchtEntry.CurrentSelection != null)
				neuerSchlag.AktuelleFruechte = new System.Collections.Generic.List<AngebauteFrucht>{ CreateAngebauteFrucht(aktuelleFruchtEntry.CurrentSelection.Data as Frucht)};

			return neuerSchlag;
		}

		/// <summary>
		/// Builds the first cultivation entry for the new Schlag. It takes the whole Schlag area
		/// and the same harvest year, with AnbauNummer 1.
		/// </summary>
		AngebauteFrucht CreateAngebauteFrucht(Frucht frucht)
		{
			return new AngebauteFrucht
			{
				AnbauNummer = 1,
				Erntejahr = (Int16)DataRetriever.ManagementData.AktuellesErntejahr,
				Flaeche = flächeEntry.Value,
				FruchtId = frucht.Id
			};
		}

		protected override void TrySend()
		{
			// The duplicate check runs only for otherwise valid input; invalid input goes straight
			// to base.TrySend, which shows the incomplete-input alert.
			if(IsValid())
			{
				// Names are compared with exact, case-sensitive string equality, so "Acker" and
				// "acker" both pass.
				if(DataRetriever.ManagementData.Schlaege.Any(s => s.Name == nameEntry.Value))
				{
					SharedApp.Screen.ShowAlertMessage(Translate.UngültigeEingabe, string.Format(Translate.EinSchlagMitDemNamenXExistiertBereits, nameEntry.Value));
					return;
			}
			}

			base.TrySend();
		}
	}
}

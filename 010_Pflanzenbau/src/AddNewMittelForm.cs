/*
 * Form for creating a new Mittel that belongs to a given MittelNode. The user must enter a name
 * and pick an Einheit. The shared send flow in the base class builds a Mittel with a fresh GUID
 * and stores it. The new entry is then added to the MittelSelection and opened there as a Form.
 */
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using BrabeTia;
using System.Linq;
using System;
using ManagementBase.Data;
using ManagementBase;

namespace Pflanzenbau
{
	public class AddNewMittelForm : AddNewStammdatumForm
	{
		/// <summary>
		/// Supplies the IdTx that each created Mittel stores as its MittelGruppeIdTx.
		/// </summary>
		readonly MittelNode mittelNode;
		private MittelSelection mittelSelection;
		private readonly TextItem nameEntry;
		private readonly SingleSelectionItem einheitEntry;

		public AddNewMittelForm(MittelSelection mittelSelection, MittelNode mittelNode) : base(Translate.MittelAnlegen)
		{
			this.mittelSelection = mittelSelection;
			this.mittelNode = mittelNode;

			nameEntry = new TextItem(Translate.MittelName, false);
			einheitEntry = new SingleSelectionItem(Translate.MittelEinheit, 
				DataRetriever.GetEinheiten().Select(e => new SelectableItem(e.Name, e, SelectableItem.SelectionStyle.MultiSelection)));
			// Clears any default selection so that the user must pick an Einheit explicitly;
			// IsValid rejects a null selection.
			einheitEntry.CurrentSelection = null;

			AddMandatoryItem(nameEntry);
			AddMandatoryItem(einheitEntry);
		}

		protected override bool IsValid()
		{
			return !string.IsNullOrEmpty(nameEntry.Value) && einheitEntry.CurrentSelection != null;
		}

		protected override void AfterSend(Stammdatum data)
		{
			var mittel = data as Mittel;

			// Closes the chooser before the new reference is added and its entry opened in the
			// parent form.
			mittelSelection.Chooser.TryClose();
			mittelSelection.AddToReferences(mittel.ToReference());
			// Looks up the entry just added by matching Id; First throws if no entry has that Id.
			FormItem newMittel = mittelSelection.First(i => (i.Data as Mittel).Id == mittel.Id);
			mittelSelection.ParentForm.Open(newMittel as Form);
		}

		protected override Stammdatum CreateStammdatum()
		{
			var einheit = einheitEntry.CurrentSelection.Data as Einheit;
			// The same GUID serves as both UUID and Id.
			var newId = Guid.NewGuid().ToString();
			var newMittel = new Mittel {UUID = newId, Id = newId, Name = nameEntry.Value, Einheit = einheit, MittelGruppeIdTx = mittelNode.IdTx};
			return newMittel;
		}
	}
}

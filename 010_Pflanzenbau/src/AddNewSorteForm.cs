/*
 * Form for adding a seed variety (Sorte) to a given Frucht. The user enters a name and picks a
 * unit, and a duplicate name within the same Frucht is rejected before sending. The created record
 * becomes the reference of the seed selection that opened the form.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;
using System;
using System.Linq;

namespace Pflanzenbau
{
    public class AddNewSorteForm : AddNewStammdatumForm
    {
        SaatgutSelection saatgutSelection;
        Frucht frucht;
        TextItem name;
        SingleSelectionItem einheit;

        public AddNewSorteForm(SaatgutSelection saatgutSelection, Frucht frucht) : base(Translate.SorteAnlegen)
        {
            this.saatgutSelection = saatgutSelection;
            this.frucht = frucht;

            AddMandatoryItem(name = new TextItem(Translate.SorteName, false));
            // Units are limited to those sharing the base unit of the Frucht's seed unit; if the
            // Frucht has no seed unit or base unit, every unit is offered. Starting with no
            // selection forces an explicit choice, which IsValid requires.
            AddMandatoryItem(einheit = new SingleSelectionItem(Translate.SorteEinheit, DataRetriever.GetEinheiten().Where(e => frucht.EinheitSaatgut?.BasisEinheit == null || frucht.EinheitSaatgut.BasisEinheit == e.BasisEinheit).Select(e => new SelectableItem(e.Name, e))) { CurrentSelection = null });
        }

        protected override void AfterSend(Stammdatum data)
        {
            saatgutSelection.Selection.TryClose();
            saatgutSelection.Reference = (data as Sorte).ToReference();
        }

        protected override Stammdatum CreateStammdatum()
        {
            var guid = Guid.NewGuid().ToString();
            return new Sorte { Id = guid, UUID = guid, FruchtId = frucht.Id, Name = name.Value, EinheitSaatgut = einheit.CurrentSelection.Data as Einheit };
        }

        protected override bool IsValid()
        {
            return !string.IsNullOrEmpty(name.Value) && einheit.CurrentSelection != null;
        }

        protected override void TrySend()
        {
            // The duplicate check runs only on otherwise valid input and compares names exactly,
            // and only among varieties of this Frucht, so the same name under another Frucht is
            // accepted.
            if (IsValid() && DataRetriever.GetSorten().Where(s => s.FruchtId == frucht.Id).Any(s => s.Name == name.Value))
            {
                SharedApp.Screen.ShowAlertMessage(Translate.UngültigeEingabe, string.Format(Translate.EineSorteMitDemNamenXExistiertBereits, name.Value));
                return;
            }
            
            base.TrySend();
        }
    }
}

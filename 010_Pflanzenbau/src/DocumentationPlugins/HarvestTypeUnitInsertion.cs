/*
 * Keeps the harvest quantity inputs of a documentation form in line with the fruit of the chosen
 * fields. On each field change it handles the HarvestType section and the Erntegut section
 * independently. For each one it looks up the fruit for Schläge.CurrentFruchtId and that fruit's
 * EinheitErnteHP unit. If either is missing, HarvestType loses its quantity entries and the
 * Erntegut reference is cleared.
 */
using System;
using System.Collections.Generic;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.DocumentationPlugins
{
    public class HarvestTypeUnitInsertion : DocumentationPlugin
    {
        public override void OnFieldsChanged(DokumentationsForm dokumentationsForm, double size)
        {
            if (dokumentationsForm.HarvestType != null)
            {
                OnFieldsChangedForHarvestTypeSelection(dokumentationsForm);
            }

            if (dokumentationsForm.Erntegut != null)
            {
                OnFieldsChangedForErntegutSelection(dokumentationsForm);
            }
        }

        /// <summary>
        /// The reference is rebuilt on every field change from the fruit id, the unit id and the
        /// current total amount, so it never carries an earlier fruit.
        /// </summary>
        void OnFieldsChangedForErntegutSelection(DokumentationsForm dokumentationsForm)
        {
            var schlaege = dokumentationsForm.Schläge;
            if (schlaege.CurrentFruchtId == null)
            {
                dokumentationsForm.Erntegut.Reference = null;
                return;
            }

            var frucht = DataRetriever.GetFrucht(schlaege.CurrentFruchtId);
            if (frucht == null || frucht.EinheitErnteHP == null)
            {
                dokumentationsForm.Erntegut.Reference = null;
                return;
            }

            var mengenInput = dokumentationsForm.Erntegut.Menge;
            var eref = new ErnteFruchtReference
            {
                EinheitId = frucht.EinheitErnteHP.Id,
                FruchtId = frucht.Id,
                MengeGesamt = mengenInput.MengeGesamt.Value,
            };

            dokumentationsForm.Erntegut.Reference = eref;
        }

        void OnFieldsChangedForHarvestTypeSelection(DokumentationsForm dokumentationsForm)
        {
            var schlaege = dokumentationsForm.Schläge;
            if (schlaege.CurrentFruchtId == null)
            {
                RemoveMengenDetailsForHarvestTypeSelection(dokumentationsForm);
                return;
            }

            var frucht = DataRetriever.GetFrucht(schlaege.CurrentFruchtId);
            if (frucht == null || frucht.EinheitErnteHP == null)
            {
                RemoveMengenDetailsForHarvestTypeSelection(dokumentationsForm);
                return;
            }

            // in diesem alternativen fall müssen wir (vermutlich) die mengenEingabe updaten
            // die einheit kann sich ja geändert haben bzw. das feld wird aufgefüllt
            var mengenInput = dokumentationsForm.HarvestType.Menge;
            // Units are compared by name. When the fruit's unit differs, both amounts drop to 0,
            // so a number entered in the old unit is not kept under the new one.
            if (mengenInput.Einheit != frucht.EinheitErnteHP.Name)
            {
                // einheit ist anders... eigentlich sollten die werte zurückgesetzt werden
                mengenInput.MengeProHektar.Value = 0;
                mengenInput.MengeGesamt.Value = 0;
            }
            mengenInput.Einheit = frucht.EinheitErnteHP.Name;
            
            // The per-hectare and total entries are always added and removed as a pair. Checking
            // the per-hectare entry alone therefore tells whether both are present, and it keeps
            // them from being added twice.
            if (dokumentationsForm.HarvestType.IndexOf(mengenInput.MengeProHektar) == -1)
            {
                dokumentationsForm.HarvestType.Add(mengenInput.MengeProHektar);
                dokumentationsForm.HarvestType.Add(mengenInput.MengeGesamt);
            }

        }

        void RemoveMengenDetailsForHarvestTypeSelection(DokumentationsForm dokumentationsForm)
        {
            var mengenInput = dokumentationsForm.HarvestType.Menge;
            dokumentationsForm.HarvestType.Remove(mengenInput.MengeProHektar);
            dokumentationsForm.HarvestType.Remove(mengenInput.MengeGesamt);
        }
    }
}

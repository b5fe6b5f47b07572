/*
 * Base for a list entry that stands for a set of field cards: subclasses pick the cards and
 * compute their area, Update stores the inputs and refreshes the display, and a tap opens a
 * filterable form with one card detail form per card using the stored sort option. Until Update
 * runs, the card list is empty and the card file is null.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
    abstract class SchlagkarteiKartenItem : ActionItem
    {
        double fläche = 0;
        Schlagkartei kartei;
        List<SchlagkarteiKarte> karten = new List<SchlagkarteiKarte>();
        SchlagSortierung.Option sorting;

        public SchlagkarteiKartenItem(string groupName) : base(groupName)
        {
            Tapped += OpenKartenDetails;
            LongSummary = true;
        }

        abstract protected List<SchlagkarteiKarte> GetKarten(Schlagkartei kartei, List<string> betriebe, string erntejahr, SchlagSortierung.Option sorting);
        abstract protected double GetFläche(List<SchlagkarteiKarte> karten);

        /// <summary>
        /// GetFläche must follow GetKarten because it is given the freshly fetched list.
        /// </summary>
        public void Update(Schlagkartei kartei, List<string> betriebe, string erntejahr, SchlagSortierung.Option sorting)
        {
            this.kartei = kartei;
            this.sorting = sorting;
            karten = GetKarten(kartei, betriebe, erntejahr, sorting);
            fläche = GetFläche(karten);
            UpdateDisplayProperties();
        }

        public List<SchlagkarteiKarte> Karten
        {
            get { return karten; }
        }

        void OpenKartenDetails()
        {
            var form = new BrabeTia.InputForm.FilterableForm(Name);
            form.AddAll(karten.Select(schlagkarteiKarte => new SchlagkarteiKartenForm(schlagkarteiKarte, kartei, sorting)));
            ParentForm.Open(form);
        }

        void UpdateDisplayProperties()
        {
            // Without cards the entry is disabled with an empty summary; otherwise, e.g., three
            // cards give the count with the plural label, and the area is appended only if
            // positive.
            if (karten.Count == 0)
            {
                Enabled = false;
                Summary = "";
                return;
            }

            Enabled = true;
            Summary = (karten.Count == 1) ? Translate.EinSchlag : karten.Count + " " + Translate.Schläge;

            if (fläche > 0)
                Summary += ", " + DomainValue.FormatHektar(fläche) + " " + Translate.ha;
        }
    }
}

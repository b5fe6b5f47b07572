/*
 * Three list items over the Schlagkartei differ only in which cards they select and how they total
 * the area: fields without a crop, fields with a given crop, and all fields. Each one filters by
 * farms, harvest year and sort order through the kartei's query methods.
 */
using System.Collections.Generic;
using System.Linq;

using BrabeTia;
using BrabeTia.InputForm;

using Pflanzenbau.Data;

using Translate = Pflanzenbau.Translate;

namespace Pflanzenbau
{
    class SchlägeOhneFruchtItem : SchlagkarteiKartenItem
    {
        public SchlägeOhneFruchtItem() : base(Translate.ohneFrucht)
        {
        }

        protected override List<SchlagkarteiKarte> GetKarten(Schlagkartei kartei, List<string> betriebe, string erntejahr, SchlagSortierung.Option sorting)
        {
            return kartei.GetKartenOhneFrucht(betriebe, erntejahr, sorting);
        }

        protected override double GetFläche(List<SchlagkarteiKarte> karten)
        {
            // Uses each card's whole Flaeche.
            return karten.Sum(k => k.Flaeche);
        }
    }

    class SchlägeMitFruchtItem : SchlagkarteiKartenItem
    {
        private readonly string frucht;

        public SchlägeMitFruchtItem(string frucht) : base(frucht)
        {
            this.frucht = frucht;
        }

        protected override List<SchlagkarteiKarte> GetKarten(Schlagkartei kartei, List<string> betriebe, string erntejahr, SchlagSortierung.Option sorting)
        {
            return kartei.GetKarten(betriebe, erntejahr, frucht, sorting);
        }

        protected override double GetFläche(List<SchlagkarteiKarte> karten)
        {
            // Counts only plantings of this crop, matched by exact name. A card with this crop on
            // 3 ha and another crop on 2 ha adds 3, not its total area.
            return karten.Sum(k => k.AktuelleFrüchte.Where(f => f.Name == frucht).Sum(f => f.Fläche));
        }
    }

    class AlleSchlägeItem : SchlagkarteiKartenItem
    {
        public AlleSchlägeItem() : base(Translate.Alle)
        {
        }

        protected override List<SchlagkarteiKarte> GetKarten(Schlagkartei kartei, List<string> betrieb, string erntejahr, SchlagSortierung.Option sorting)
        {
            return kartei.GetKarten(betrieb, erntejahr, sorting);
        }

        protected override double GetFläche(List<SchlagkarteiKarte> karten)
        {
            // Sums whole card areas, so a field with mixed crops counts fully, and only once.
            return karten.Sum(k => k.Flaeche);
        }
    }
}

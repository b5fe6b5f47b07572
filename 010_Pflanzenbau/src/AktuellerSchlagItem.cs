/*
 * Shows, as its only child, a form for the card whose field boundary contains the current
 * location, and keeps the existing form when nothing relevant has changed. Update is the entry
 * point, and it relies on the static helpers, which look up each card's Schlag by SchlagId and
 * test the location against that Schlag's boundary polygon.
 */
using System.Collections.Generic;
using System.Linq;

using BrabeTia.Geo;
using BrabeTia.InputForm;

using Pflanzenbau.Data;

namespace Pflanzenbau
{
    class AktuellerSchlagItem : GroupItem
    {
        /// <summary>
        /// Null when no card matched the last location; otherwise it holds the form that was added
        /// as the child.
        /// </summary>
        SchlagkarteiKartenForm karteiKartenForm = null;

        public AktuellerSchlagItem() : base(Translate.AktuellerSchlag)
        {
        }

        public void Update(Coordinate location, List<SchlagkarteiKarte> karten, Schlagkartei kartei, SchlagSortierung.Option sorting)
        {
            // The form is reused only if kartei, sorting, card membership and location all still
            // match, so moving within the same field does not rebuild it.
            if(karteiKartenForm != null && karteiKartenForm.Kartei == kartei && karteiKartenForm.SortOption == sorting &&
                karten.Contains(karteiKartenForm.Karteikarte) && MatchesCurrentLocation(karteiKartenForm.Karteikarte, location))
            {
                return;
            }
            this.Clear();
            karteiKartenForm = null;
            // The first card in list order whose field contains the location wins; if no card
            // matches, the item stays empty.
            var schlagkarteikarte = FindKarteForLocation(karten, location);
            if (schlagkarteikarte == null) return;
            
            karteiKartenForm = new SchlagkarteiKartenForm(schlagkarteikarte, kartei, sorting);
            Add(karteiKartenForm);
        }
        public bool HasSchlag 
        { 
            // Update clears the item and then adds at most one form, so this is true exactly when
            // a matching card was found.
            get { return this.Count > 0; }
        }

        private static bool MatchesCurrentLocation(SchlagkarteiKarte karte, Coordinate location)
        {
            var schlag = DataRetriever.GetSchlag(karte.SchlagId);
            return SchlagMatchesLocation(schlag, location);
        }
        
        private static SchlagkarteiKarte FindKarteForLocation(List<SchlagkarteiKarte> karten, Coordinate location)
        {
            foreach (var karte in karten)
            {
                var karteSchlag = DataRetriever.GetSchlag(karte.SchlagId);
                if (SchlagMatchesLocation(karteSchlag, location))
                    return karte;
            }
            return null;
        }

        private static bool SchlagMatchesLocation(Schlag schlag, Coordinate location)
        {
            // A null location, a null Schlag or a missing boundary all count as no match.
            if (location == null || schlag == null) return false;
            var grenze = schlag.Schlaggrenze();
            return grenze != null && grenze.Polygon.Contains(location);
        }
    }
}

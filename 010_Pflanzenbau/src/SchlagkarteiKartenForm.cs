/*
 * Builds the detail view of one field card: a title and summary from its area and identifiers,
 * then, on first entry, an overview block plus one sub-form per activity type with date-grouped
 * HTML tables and a one-line summary, a comments form and an optional navigation action. The sort
 * option decides which identifier is the title, and the other one goes into the summary and the
 * overview. Content is built lazily by an Enter handler that removes itself after its first run,
 * while the analytics handler stays attached and fires on every entry. Sections whose source list
 * is null or empty are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class SchlagkarteiKartenForm : BrabeTia.InputForm.Form
    {
        const int DisplayedMittelCharacters = 15;
        /// <summary>
        /// Minimum width given to each numeric column, while the first column takes the remaining
        /// width.
        /// </summary>
        const string style = "min-width: 2em;";

        public readonly SchlagkarteiKarte Karteikarte;
        public readonly Schlagkartei Kartei;
        public readonly SchlagSortierung.Option SortOption;
        /// <summary>
        /// True when cards are sorted by number; then the number becomes the form name and the name
        /// moves into the summary and overview, otherwise the reverse.
        /// </summary>
        readonly bool switchNameAndNumber;

        public SchlagkarteiKartenForm(SchlagkarteiKarte karteikarte, Schlagkartei kartei, SchlagSortierung.Option sortOption) : base("")
        {
            Karteikarte = karteikarte;
            Kartei = kartei;
            SortOption = sortOption;
            switchNameAndNumber = (sortOption == SchlagSortierung.Option.ByNumber);
            // For example with ByNumber, a card with number "7" and name "Am Bach" is titled "7"
            // and its summary ends with ", Am Bach".
            Name = switchNameAndNumber ? Karteikarte.Nummer : Karteikarte.Name;
            SetSummary();

            Enter += AddContent;
            Enter += () =>
            {
                BrabeTia.SharedApp.Analytics.TrackEvent("fieldcard", "detail");
            };
        }

        void SetSummary()
        {
            // The summary starts with the area in hectares; the identifier not used as title is
            // appended only when non-empty, the number prefixed with its label.
            var summary = DomainValue.FormatHektar(Karteikarte.Flaeche) + " " + Translate.ha;

            if (switchNameAndNumber)
            {
                if (!string.IsNullOrEmpty(Karteikarte.Name))
                    summary += ", " + Karteikarte.Name;
            }
            else
            {
                if (!string.IsNullOrEmpty(Karteikarte.Nummer))
                    summary += ", " + Translate.Nr + " " + Karteikarte.Nummer;
            }

            Summary = summary;
            LongSummary = true;
        }

        void AddContent()
        {
            // Guard against building twice if items already exist when the handler runs.
            if (Count > 0)
                return;

            // Sections are added in this fixed order, each skipping itself when it has nothing to
            // show; the headline is added even if every activity section is empty.
            AddOverview();
            AddHeadline(Translate.Tätigkeiten);
            AddAussaaten();
            AddDüngungen();
            AddPflanzenschutz();
            AddErnte();
            AddMaschinen();
            AddBemerkungen();
            AddNavigationToField();

            // Unsubscribing makes later entries reuse the items built here instead of adding them
            // again.
            Enter -= AddContent;
        }

        void AddOverview()
        {
            Add(new BrabeTia.InputForm.LabelItem(Translate.Fläche, string.Format("{0} " + Translate.ha, DomainValue.FormatHektar(Karteikarte.Flaeche))));
            Add(switchNameAndNumber
                    ? new BrabeTia.InputForm.LabelItem(Translate.Name, Karteikarte.Name)
                    : new BrabeTia.InputForm.LabelItem(Translate.Nummer, Karteikarte.Nummer));
            Add(new BrabeTia.InputForm.LabelItem(Translate.AktuelleFrucht, Karteikarte.aktuelleFrüchteSummary) { LongSummary = true });
            Add(new BrabeTia.InputForm.LabelItem(Translate.Vorfrüchte, Karteikarte.vorfrüchteSummary) { LongSummary = true });
        }

        void AddAussaaten()
        {
            // HasItems treats a null list like an empty one, so the whole section is omitted.
            if (!HasItems(Karteikarte.AussaatInfos))
                return;

            var tab = new HtmTable();
            tab.Init(null);
            tab.SetAlign(true, false, false, false, false);

            // Entries are grouped per date with the newest date first; each group yields a
            // long-date header, a column header row and one row per entry in source order.
            var groupedAussaaten = from i in Karteikarte.AussaatInfos orderby i.Datum descending group i by i.Datum;

            var form = new BrabeTia.InputForm.Form(Translate.Aussaaten);

            foreach (var listByDate in groupedAussaaten)
            {
                tab.AppendHeader(listByDate.Key.ToString("D"));
                tab.AppendHeaderRow(Translate.Sorte, Translate.ha, Translate.proHa, Translate.gesamt, Translate.KoeJeQm);

                // Rows without a grain count get a non-breaking space so the fifth cell is not
                // left empty.
                foreach (var item in listByDate)
                    tab.AppendRow(
                        item.SortenNameEx,
                        DomainValue.FormatHektar(item.AussaatFlaeche),
                        DomainValue.FormatEinheit(item.MengeProHa) + " " + item.EinheitName,
                        DomainValue.FormatEinheit(item.MengeGesamt) + " " + item.EinheitName,
                        item.KoernerProQm != null ? DomainValue.FormatEinheit(item.KoernerProQm.Value) : "&nbsp;");
            }

            form.Add(tab.HtmlItem());
            // The summary describes the last entry in the card's own list order, which need not
            // match the first group shown in the table; the HasItems check keeps Last from failing
            // on an empty list.
            var last = Karteikarte.AussaatInfos.Last();
            form.Summary = last.Datum.ToString("d") + ", " +
                last.SortenNameEx + ", " +
                DomainValue.FormatEinheit(last.MengeProHa) + " " + last.EinheitName + "/" + Translate.ha;

            // The grain count part is appended only when that entry has one.
            if (last.KoernerProQm != null)
                form.Summary += ", " + DomainValue.FormatEinheit(last.KoernerProQm.Value) + " " + Translate.KoeJeQm;

            form.LongSummary = true;
            Add(form);
        }

        /// <summary>
        /// Currency symbol read from the management metadata on every access and used in headers,
        /// cells and summaries.
        /// </summary>
        string Währungszeichen => DataRetriever.ManagementData.MetaInformation.Waehrung;

        void AddDüngungen()
        {
            if (!HasItems(Karteikarte.DüngeInfos))
                return;


            var form = new BrabeTia.InputForm.Form(Translate.Düngungen);

            var tab = new HtmTable();
            // Six column styles: the text column stretches to full width and the five values get
            // the minimum width.
            var widths = new string[] { "width: 100%;", style, style, style, style, style };

            // The totals table appears only if at least one season summary exists; spring is
            // listed before autumn and a missing season gets no row.
            if (Karteikarte.DuengeInfoSummaryHerbst != null || Karteikarte.DuengeInfoSummaryFruehjahr != null)
            {
                tab.Init(widths);
                tab.SetAlign(true, false, false, false, false, false);
                tab.AppendHeader(Translate.Gesamt);
                tab.AppendHeaderRow(Translate.Zeitraum, Translate.N, Translate.P, Translate.K, Translate.Mg, Translate.Ca);

                if (Karteikarte.DuengeInfoSummaryFruehjahr != null)
                {
                    tab.AppendRow(
                        Translate.Frühjahr,
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryFruehjahr.N, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryFruehjahr.P, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryFruehjahr.K, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryFruehjahr.MgO, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryFruehjahr.CaO, 0));
                }

                if (Karteikarte.DuengeInfoSummaryHerbst != null)
                {
                    tab.AppendRow(
                        Translate.Herbst,
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryHerbst.N, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryHerbst.P, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryHerbst.K, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryHerbst.MgO, 0),
                        DomainValue.FormatDouble(Karteikarte.DuengeInfoSummaryHerbst.CaO, 0));
                }

                form.Add(tab.HtmlItem());
                form.AddSpacing();
            }

            // The same table object is initialized again with the same widths for the per-date
            // list, after the totals table was already turned into an item.
            tab.Init(widths);
            tab.SetAlign(true, false, false, false, false, false);
            var groupedDüngung = from i in Karteikarte.DüngeInfos orderby i.Datum descending group i by i.Datum;

            foreach (var listByDate in groupedDüngung)
            {
                tab.AppendHeader(listByDate.Key.ToString("D"));
                // Unlike the totals, the per-date rows list only N, P and K beside product, area
                // and rate.
                tab.AppendHeaderRow(Translate.Mittel, Translate.ha, Translate.proHa, Translate.N, Translate.P, Translate.K);

                foreach (var item in listByDate)
                    tab.AppendRow(
                        item.MittelName,
                        DomainValue.FormatHektar(item.Flaeche),
                        DomainValue.FormatEinheit(item.MengeProHa) + " " + item.EinheitName,
                        DomainValue.FormatDouble(item.N, 0),
                        DomainValue.FormatDouble(item.P, 0),
                        DomainValue.FormatDouble(item.K, 0));
            }

            form.Add(tab.HtmlItem());

            // The overall summary is optional; with it, each nutrient is rounded to a whole
            // number, e.g. an N value of 123.6 shows as 124.
            if (Karteikarte.DuengeInfoSummary != null)
            {
                form.Summary = string.Format(
                    Translate.N + ": {0:0}, " +
                    Translate.P + ": {1:0}, " +
                    Translate.K + ": {2:0}, " +
                    Translate.Mg + ": {3:0}, " +
                    Translate.Ca + ": {4:0}",
                    Karteikarte.DuengeInfoSummary.N,
                    Karteikarte.DuengeInfoSummary.P,
                    Karteikarte.DuengeInfoSummary.K,
                    Karteikarte.DuengeInfoSummary.MgO,
                    Karteikarte.DuengeInfoSummary.CaO);
                form.LongSummary = true;
            }


            Add(form);
        }


        void AddPflanzenschutz()
        {
            if (!HasItems(Karteikarte.PflanzenschutzInfo))
                return;

            var form = new BrabeTia.InputForm.Form(Translate.Pflanzenschutz);

            var tab = new HtmTable();
            // Four columns here: product name at full width and three minimum-width values.
            tab.Init("width: 100%;", style, style, style);
            tab.SetAlign(true, false, false, false);
            var groupedPflanzenschutz = from i in Karteikarte.PflanzenschutzInfo orderby i.Datum descending group i by i.Datum;

            foreach (var listByDate in groupedPflanzenschutz)
            {
                tab.AppendHeader(listByDate.Key.ToString("D"));
                // The last column holds cost per hectare in the metadata currency, formatted with
                // one decimal by FormatEuro.
                tab.AppendHeaderRow(Translate.Mittel, Translate.ha, Translate.proHa, Währungszeichen + "/" + Translate.ha);

                foreach (var item in listByDate)
                    tab.AppendRow(
                        item.MittelName,
                        DomainValue.FormatHektar(item.Flaeche),
                        DomainValue.FormatEinheit(item.MengeProHa) + " " + item.EinheitName,
                        FormatEuro(item.KostenProHa));
            }

            form.Add(tab.HtmlItem());

            // A null cost is shown as 0, so with only herbicide costs of 45.4 the summary reads
            // 45, 0 and 0 per hectare for the three groups.
            var summary = Karteikarte.PflanzenschutzInfoSummary;
            if (summary != null)
            {
                form.Summary = string.Format(
                    Translate.Her + ": {0:0} " + Währungszeichen + "/" + Translate.ha + ", " +
                    Translate.Fun + ": {1:0} " + Währungszeichen + "/" + Translate.ha + ", " +
                    Translate.In + ": {2:0} " + Währungszeichen + "/" + Translate.ha,
                    summary.HerbizideKostenProHa ?? 0,
                    summary.FungizideKostenProHa ?? 0,
                    summary.InsektizideKostenProHa ?? 0);
            }
            // Unlike the fertilization section, the long summary flag is set even when no summary
            // exists.
            form.LongSummary = true;

            Add(form);
        }


        void AddErnte()
        {
            if (!HasItems(Karteikarte.ErnteInfos))
                return;

            var form = new BrabeTia.InputForm.Form(Translate.Ernte);

            var tab = new HtmTable();
            tab.Init("width: 100%;", style, style, style);
            tab.SetAlign(true, false, false, false);
            var groupedErnten = from i in Karteikarte.ErnteInfos orderby i.Datum descending group i by i.Datum;

            foreach (var listByDate in groupedErnten)
            {
                tab.AppendHeader(listByDate.Key.ToString("D"));
                tab.AppendHeaderRow(Translate.Sorte, Translate.ha, Translate.proHa, Translate.gesamt);

                foreach (var item in listByDate)
                    tab.AppendRow(
                        item.SortenNameEx,
                        DomainValue.FormatHektar(item.ErnteFlaeche),
                        DomainValue.FormatEinheit(item.MengeProHa) + " " + item.EinheitName,
                        DomainValue.FormatEinheit(item.MengeGesamt) + " " + item.EinheitName);
            }

            form.Add(tab.HtmlItem());

            // As with sowings, the summary describes the last harvest entry in list order, here
            // without a grain count.
            var last = Karteikarte.ErnteInfos.Last();
            form.Summary = last.Datum.ToString("d") + ", " +
                last.SortenNameEx + ", " +
                DomainValue.FormatEinheit(last.MengeProHa) + " " + last.EinheitName + "/" + Translate.ha;
            form.LongSummary = true;

            Add(form);
        }


        void AddMaschinen()
        {
            if (!HasItems(Karteikarte.MaschinenInfos))
                return;

            // Running totals over all entries of every date group, used only for the summary.
            var totalZeit = TimeSpan.FromTicks(0);
            double totalKosten = 0;
            var title = Translate.Maschinen + " / " + Translate.Personen;
            var form = new BrabeTia.InputForm.Form(title);

            var tab = new HtmTable();
            tab.Init("width: 100%;", style, style, style);
            tab.SetAlign(true, false, false, false);
            var groupedMaschinen = from i in Karteikarte.MaschinenInfos orderby i.Datum descending group i by i.Datum;

            foreach (var listByDate in groupedMaschinen)
            {
                tab.AppendHeader(listByDate.Key.ToString("D"));
                // The combined machines/persons title doubles as the first column header.
                tab.AppendHeaderRow(title, Translate.ha, Währungszeichen + "/" + Translate.ha, BrabeTia.Translate.Std);

                foreach (var item in listByDate)
                {
                    // Hours are stored as a double; e.g. 1.5 becomes 01:30 in the table.
                    var dauer = TimeSpan.FromHours(item.Stunden);
                    tab.AppendRow(
                        item.MaschinenName,
                        DomainValue.FormatHektar(item.Flaeche),
                        FormatEuro(item.KostenProHa) + " " + Währungszeichen,
                        dauer.ToString(@"hh\:mm"));

                    totalZeit += dauer;
                    // Cost per hectare times treated area gives the entry's absolute cost.
                    totalKosten += item.KostenProHa * item.Flaeche;
                }
            }

            form.Add(tab.HtmlItem());
            // Total cost is divided by the whole card area to get an average per hectare: 50 per
            // ha on 2 ha plus 30 per ha on 3 ha gives 190, which on an 8 ha card shows as 24.
            form.Summary = string.Format(
                "{0:0.#} " + BrabeTia.Translate.Stunden + ", " + Translate.KostenProHa + ": {1:0} " + Währungszeichen,
                totalZeit.TotalHours,
                totalKosten / Karteikarte.Flaeche);
            form.LongSummary = true;

            Add(form);
        }

        void AddBemerkungen()
        {
            if (!HasItems(Karteikarte.BemerkungInfos))
                return;

            // Empty texts are dropped and notes are grouped by their long-date string, so entries
            // of one day merge; Reverse flips the groups' order of first appearance rather than
            // sorting by date.
            var groupedBemerkungen = (
                from b in Karteikarte.BemerkungInfos
                where !string.IsNullOrEmpty(b.Text)
                group b by b.Datum.ToString("D")
                ).Reverse().ToList();

            // If every note was empty, no comments form is added.
            if (groupedBemerkungen.Count() == 0)
                return;

            var form = new CommentForm(groupedBemerkungen);
            Add(form);
        }

        void AddNavigationToField()
        {
            // Navigation is offered only for a field among the current fields with a boundary and
            // whose boundary is not null; the pin sits at the center of the boundary's map box and
            // is labeled with name and number.
            var schlag = DataRetriever.GetSchlag(Karteikarte.SchlagId);
            if (!DataRetriever.GetCurrentSchlägeWithGrenze().Contains(schlag))
                return;

            if (schlag.Schlaggrenze() == null)
                return;

            FormActionItems.Add(new BrabeTia.InputForm.LaunchNavigationItem(ManagementBase.Translate.NavigationZumSchlag)
            {
                Location = schlag.Schlaggrenze().MapBox.Center,
                PinLabel = schlag.Name + ", " + schlag.Nummer
            });
        }

        /// <summary>
        /// Null-tolerant emptiness check shared by the activity sections.
        /// </summary>
        bool HasItems<T>(IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        static string EinheitName(Einheit einheit)
        {
            if (einheit == null)
                return "";
            return einheit.Name;
        }

        static string FormatEuro(double value)
        {
            // One decimal in the current culture, e.g. 12.34 becomes 12.3 or 12,3.
            return string.Format("{0:0.0}", value);
        }
    }
}

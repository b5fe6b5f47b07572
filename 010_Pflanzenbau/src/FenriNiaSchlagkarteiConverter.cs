/*
 * Turns a JSON document into a Schlagkartei of per-field cards; the document is keyed by harvest
 * year, and each year holds one object per field id. Convert parses the text and calls
 * CreateKarten, which walks each year/field pair and passes it to CreateKarte. CreateKarte reads
 * the "field" block, then hands each activity list (plant protection, fertilization, sowing,
 * harvest, activity resources, comments) to its own Create method. Those methods return an empty
 * list or a default summary when their token is missing, and on an exception they report a warning
 * and return what they built so far. A card that throws is dropped, and a failure inside Convert
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public class FenriNiaSchlagkarteiConverter : FenriNiaConverter
	{
		/// <summary>
		/// A null or empty source gives an empty kartei whose current harvest year is the current
		/// calendar year, not null. Null is returned only when parsing or one of the derivations
		/// below throws.
		/// </summary>
		public static Schlagkartei Convert(string source)
		{
            try
            {
                var schlagkartei = new Schlagkartei();
                if (string.IsNullOrEmpty(source))
                {
                    schlagkartei.AktuellesErntejahr = DateTime.Now.Year.ToString();   // default
                    return schlagkartei;
                }
                // Invalid JSON, or a root that is not an object, throws here and ends in the catch
                // below, so Convert returns null.
                var json = JObject.Parse(source);

                schlagkartei.Karten = CreateKarten(json);

                // The current harvest year is the greatest top-level key in string order. With
                // four-digit years, keys "2022" and "2023" give "2023". A JSON object with no
                // properties gives null.
                schlagkartei.AktuellesErntejahr = json
                    .Properties().Select(pair => pair.Name)
                    .OrderBy(jahr => jahr)
                    .LastOrDefault();

                // Farm names are taken from all cards, deduplicated and sorted. A card with no
                // farmName contributes a null entry.
                schlagkartei.Betriebe = schlagkartei.Karten
                    .Select(k => k.Betrieb)
                    .Distinct()
                    .OrderBy(b => b)
                    .ToList();
                
                // Only the first current crop of each card counts. Cards without a crop give null
                // from FirstOrDefault and are filtered out before the names are collected.
                schlagkartei.Früchte = schlagkartei.Karten
                    .Select(k => k.AktuelleFrüchte.FirstOrDefault())
                    .Where(af => af != null)
                    .Select(af => af.Name)
                    .Distinct()
                    .OrderBy(f => f)
                    .ToList();
                return schlagkartei;
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Schlagkartei");
                Report.Warning("could not convert Schlagkartei");
            }
            return null;
        }

        /// <summary>
        /// Each top-level property is a year, and each child of its value is cast to JProperty, so
        /// a year's value must be a JSON object. A cast failure is not caught here; it reaches
        /// Convert, which then returns null.
        /// </summary>
        static List<SchlagkarteiKarte> CreateKarten(JObject erntejahre)
        {
            var karten = new List<SchlagkarteiKarte>();
            foreach (var yearfields in erntejahre)
            {
                foreach (var fieldcard in yearfields.Value.Children().Cast<JProperty>())
                {
                    // CreateKarte returns null for a field it cannot read, and such fields are
                    // skipped instead of aborting the whole year.
                    var karte = CreateKarte(yearfields.Key, fieldcard);
                    if (karte != null)
                    {
                        karten.Add(karte);
                    }                    
                }
            }
            return karten;
        }
        
        /// <summary>
        /// Builds one card from a year key and a field property. The Id joins both, so year "2023"
        /// and field "17" give "2023_17". A missing "field" block throws on the first read, and the
        /// card is reported and returned as null.
        /// </summary>
        static SchlagkarteiKarte CreateKarte(string erntejahr, JProperty fieldcard)
        {
            try
            {
                var fieldData = fieldcard.Value;
                var field = fieldData["field"];
                var karte = new SchlagkarteiKarte
                {
                    SchlagId = fieldcard.Name,
                    Id = erntejahr + "_" + fieldcard.Name,
                    Name = field.Value<string>("name"),
                    Nummer = field.Value<string>("number"),
                    Erntejahr = erntejahr,
                    Betrieb = field.Value<string>("farmName"),
                    vorfrüchteSummary = field.Value<string>("vorFruchtName"),
                };
                // aktuelleFrüchteSummary is assigned only when the key exists, so otherwise it
                // keeps the value SchlagkarteiKarte gives it.
                if (field["hauptFruchtName"] != null)
                {
                    karte.aktuelleFrüchteSummary = field.Value<string>("hauptFruchtName");
                }
                karte.Flaeche = field.Value<double>("area");
                karte.AktuelleFrüchte = new List<FrüchteInfo>();
                var fruchtName = "";
                // The main crop wins over the catch crop. When neither has a value, fruchtName
                // stays empty, and the card has no current crop.
                if (field.Value<string>("hauptFruchtKultur") != null)
                {
                    // The main crop name has the permanent-crop suffix removed before use. The
                    // catch-crop name below goes through the same helper.
                    fruchtName = FixHauptFruchtKultur(field.Value<string>("hauptFruchtKultur"));
                }
                else if (field.Value<string>("zwischenFruchtKultur") != null)
                {
                    fruchtName = FixHauptFruchtKultur(field.Value<string>("zwischenFruchtKultur"));
                }
                // A main crop given as an empty string is not null, so the catch crop is never
                // consulted, and the empty name adds no crop.
                if (fruchtName != string.Empty)
                {
                    // The card's single current crop covers the field's area. A missing area
                    // counts as 0, and Sorten starts empty so the sowing step below can append to
                    // it.
                    karte.AktuelleFrüchte.Add(new FrüchteInfo
                    {
                        Name = fruchtName.Translate(),
                        Fläche = field.Value<double?>("area") ?? 0,
                        Sorten = new List<string>(),
                    });
                }

                // The plant-protection cost summary comes from the "EUR/ha" token, and the
                // individual applications come from "plantprotectionList". A token that is missing
                // or not an array arrives as null and yields defaults.
                karte.PflanzenschutzInfoSummary = CreatePflanzenschutzSummary(fieldData["EUR/ha"]);
                karte.PflanzenschutzInfo = CreatePflanzenschutzInfos(fieldData["plantprotectionList"] as JArray);

                karte.DuengeInfoSummary = CreateDüngeSummary(fieldData["fieldSum"]);
                karte.DüngeInfos = CreateDüngeInfos(fieldData["fertilizationList"] as JArray);

                karte.AussaatInfos = CreateAussaatInfos(fieldData["sowingList"] as JArray);
                // The last sowing entry in list order, not by date, supplies the variety of the
                // current crop. This is done only when both a sowing and a crop exist.
                if (karte.AussaatInfos.Any() && karte.AktuelleFrüchte.Any())
                {
                    karte.AktuelleFrüchte.Last().Sorten.Add(karte.AussaatInfos.Last().SortenNameEx);
                }

                karte.ErnteInfos = CreateErnteInfos(fieldData["harvestList"] as JArray);
                // Entries of "activityList" are expanded into one MaschinenInfo per resource.
                karte.MaschinenInfos = CreateRessourceInfos(fieldData["activityList"] as JArray);

                karte.BemerkungInfos = CreateBemerkungInfos(fieldData["commentList"] as JArray);
                return karte;
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert SchlagkarteiKarte");
                Report.Warning("could not convert SchlagkarteiKarte");
            }
            return null;
        }        

        /// <summary>
        /// Reads per-hectare costs per product group from the "psmdetail" object. If psmdetail is
        /// missing, the first read throws, and the summary is returned with whatever fields were
        /// already set.
        /// </summary>
        public static PflanzenschutzInfoSummary CreatePflanzenschutzSummary(JToken costPerHectare)
        {
            var summary = new PflanzenschutzInfoSummary();
            if (costPerHectare == null)
            {
                return summary;
            }
            try
            {
                var psmdetail = costPerHectare["psmdetail"];
                summary.HerbizideKostenProHa = psmdetail.Value<double>("herbizide_area");
                summary.FungizideKostenProHa = psmdetail.Value<double>("fungizide_area");
                summary.InsektizideKostenProHa = psmdetail.Value<double>("insektizide_area");
                summary.HalmverstaerkerKostenProHa = psmdetail.Value<double>("wachstumsregler_area");
                summary.SonstigePSKostenProHa = psmdetail.Value<double>("sonstige_area");
                return summary;
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Pflanzenschutz summary");
                Report.Warning("could not convert Pflanzenschutz summary");
            }
            return summary;
        }

        /// <summary>
        /// Each entry becomes one PflanzenschutzInfo. DateTime.Parse uses the current culture and
        /// throws on a missing or unreadable date. That ends the loop: earlier entries are kept and
        /// later ones are lost.
        /// </summary>
        public static List<PflanzenschutzInfo> CreatePflanzenschutzInfos(JArray plantprotectionList)
        {
            var infos = new List<PflanzenschutzInfo>();
            if (plantprotectionList == null) { return infos; }
            try
            {
                foreach (var psminfo in plantprotectionList)
                {
                    infos.Add(new PflanzenschutzInfo
                    {
                        Datum = DateTime.Parse(psminfo.Value<string>("date")),
                        MittelName = psminfo.Value<string>("object_name"),
                        Flaeche = psminfo.Value<double>("operated_area"),
                        MengeProHa = psminfo.Value<double>("amount_per_area"),
                        EinheitName = ConvertEinheit(psminfo.Value<string>("unit"))?.Name,
                        KostenProHa = psminfo.Value<double?>("grossvalue_per_area") ?? 0,
                    });
                }
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Pflanzenschutz infos");
                Report.Warning("could not convert Pflanzenschutz infos");
            }            
            return infos;
        }
        /// <summary>
        /// Nutrient totals for the field are read from "fieldSum". P and K are taken from the oxide
        /// keys p2o5 and k2o, and a failure keeps the fields set before it.
        /// </summary>
        public static DuengeInfoSummary CreateDüngeSummary(JToken fieldSums)
        {
            var summary = new DuengeInfoSummary();
            if (fieldSums == null) { return summary; }
            try
            {
                summary.N = fieldSums.Value<double>("n");
                summary.P = fieldSums.Value<double>("p2o5");
                summary.K = fieldSums.Value<double>("k2o");
                summary.MgO = fieldSums.Value<double>("mgo");
                summary.CaO = fieldSums.Value<double>("cao");
                summary.S = fieldSums.Value<double>("s");
                summary.B = fieldSums.Value<double>("b");                
                return summary;
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Düngen summary");
                Report.Warning("could not convert Düngen summary");
            }
            return summary;
        }
        /// <summary>
        /// Same loop-and-stop pattern as the plant-protection list. Each fertilization also carries
        /// its own nutrient amounts under the same keys as the field summary.
        /// </summary>
        public static List<DuengeInfo> CreateDüngeInfos(JArray fertilizationList)
        {
            var infos = new List<DuengeInfo>();
            if (fertilizationList == null) { return infos; }
            try
            {
                foreach (var duengeinfos in fertilizationList)
                {
                    infos.Add(new DuengeInfo
                    {
                        Datum = DateTime.Parse(duengeinfos.Value<string>("date")),
                        MittelName = duengeinfos.Value<string>("object_name"),
                        EinheitName = ConvertEinheit(duengeinfos.Value<string>("unit"))?.Name,
                        MengeProHa = duengeinfos.Value<double>("amount_per_area"),
                        Flaeche = duengeinfos.Value<double>("operated_area"),
                        N = duengeinfos.Value<double>("n"),
                        P = duengeinfos.Value<double>("p2o5"),
                        K = duengeinfos.Value<double>("k2o"),
                        MgO = duengeinfos.Value<double>("mgo"),
                        CaO = duengeinfos.Value<double>("cao"),
                        S = duengeinfos.Value<double>("s"),
                        B = duengeinfos.Value<double>("b"),
                    });
                }
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Düngen infos");
                Report.Warning("could not convert Düngen infos");
            }
            return infos;
        }
        public static List<AussaatInfo> CreateAussaatInfos(JArray sowingList)
        {
            var infos = new List<AussaatInfo>();
            if (sowingList == null) { return infos; }
            try
            {
                foreach (var aussaatinfos in sowingList)
                {
                    infos.Add(new AussaatInfo
                    {
                        Datum = DateTime.Parse(aussaatinfos["date"]?.ToString() ?? DateTime.MinValue.ToString()),
                        SortenNameEx = aussaatinfos.Value<string>("object_name"),
                        EinheitName = ConvertEinheit(aussaatinfos.Value<string>("unit"))?.Name,
                        MengeProHa = aussaatinfos.Value<double>("amount_per_area"),
                        MengeGesamt = aussaatinfos.Value<double>("amount"),
                        AussaatFlaeche = aussaatinfos.Value<double>("operated_area"),
                    });
                }
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Aussaat infos");
                Report.Warning("could not convert Aussaat infos");
            }
            return infos;
        }
        /// <summary>
        /// Harvest entries follow the sowing layout, with amount per hectare, total amount and
        /// operated area. A bad date stops the loop, keeping earlier entries.
        /// </summary>
        public static List<ErnteInfo> CreateErnteInfos(JArray harvestList)
        {
            var infos = new List<ErnteInfo>();
            if (harvestList == null) { return infos; }
            try
            {
                foreach (var ernteinfos in harvestList)
                {
                    infos.Add(new ErnteInfo
                    {
                        Datum = DateTime.Parse(ernteinfos.Value<string>("date")),
                        SortenNameEx = ernteinfos.Value<string>("object_name"),
                        EinheitName = ConvertEinheit(ernteinfos.Value<string>("unit"))?.Name,
                        MengeProHa = ernteinfos.Value<double>("amount_per_area"),
                        MengeGesamt = ernteinfos.Value<double>("amount"),
                        ErnteFlaeche = ernteinfos.Value<double>("operated_area"),
                    });
                }
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Ernte infos");
                Report.Warning("could not convert Ernte infos");
            }
            return infos;
        }
        /// <summary>
        /// Activity dates are Unix epoch milliseconds given as a string, not date text. One
        /// activity with several resources yields several MaschinenInfo entries that share its
        /// date.
        /// </summary>
        public static List<MaschinenInfo> CreateRessourceInfos(JArray activityList)
        {
            var infos = new List<MaschinenInfo>();
            if (activityList == null) { return infos; }
            try
            {
                foreach (var activity in activityList)
                {
                    long dateLong = 0;
                    // An unparsable or missing date leaves dateLong at 0, which gives 1970-01-01
                    // UTC. For example, "86400000" gives 1970-01-02 00:00 UTC, which is then
                    // converted to local time.
                    long.TryParse(activity.Value<string>("date"), out dateLong);
                    var datum = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(dateLong).ToLocalTime();
                    // An activity without "resources" throws here. The catch then ends the whole
                    // loop and keeps the entries built so far.
                    foreach (var maschinenInfo in activity["resources"])
                    {
                        infos.Add(new MaschinenInfo
                        {
                            Datum = datum,
                            MaschinenName = maschinenInfo.Value<string>("name"),
                            Flaeche = maschinenInfo.Value<double?>("operated_area") ?? 0,
                            KostenProHa = maschinenInfo.Value<double?>("grossvalue_per_area") ?? 0,
                            Stunden = GetHours(maschinenInfo["value"]),
                        });
                    }
                }
            }
            catch (Exception)
            {
                // The warning text goes through Translate.Format with the placeholders filled by
                // "machine" and "person".
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), Translate.Format("could not convert {0}/{1} infos", "machine", "person"));
                Report.Warning(Translate.Format("could not convert {0}/{1} infos", "machine", "person"));
            }
            return infos;
        }
        /// <summary>
        /// Hours count only when the value's unit is "TIME_H". For example,
        /// {"unit":"TIME_H","amount":2.5} gives 2.5, while any other unit, or a missing value or
        /// amount, gives 0.
        /// </summary>
        private static double GetHours(JToken value)
        {
            if (value != null && value.Value<string>("unit") == "TIME_H")
            {
                return value.Value<double?>("amount") ?? 0;
            }
            return 0;
        }
        /// <summary>
        /// Each comment becomes one BemerkungInfo holding its date, activity and text. A bad date
        /// stops the loop, and earlier comments are kept.
        /// </summary>
        public static List<BemerkungInfo> CreateBemerkungInfos(JArray commentList)
        {
            var infos = new List<BemerkungInfo>();
            if (commentList == null) { return infos; }
            try
            {
                foreach (var comment in commentList)
                {
                    infos.Add(new BemerkungInfo
                    {
                        Datum = DateTime.Parse(comment.Value<string>("date")),
                        Taetigkeit = comment.Value<string>("activity"),
                        Text = comment.Value<string>("comment"),
                    });
                }
            }
            catch (Exception)
            {
                Report.BusinessLogic(nameof(FenriNiaSchlagkarteiConverter), "could not convert Bemerkung infos");
                Report.Warning("could not convert Bemerkung infos");
            }
            return infos;
        }

        /// <summary>
        /// Removes a trailing " (" + Translate.Dauerkultur + ")" from a crop name. For example,
        /// "Name (D)", where D is that translated text, becomes "Name". A name without the suffix
        /// is returned unchanged.
        /// </summary>
        private static string FixHauptFruchtKultur(string hauptFruchtKultur)
        {
            string suffix = " (" + Translate.Dauerkultur + ")";
            if (hauptFruchtKultur.EndsWith(suffix))
            {
                return hauptFruchtKultur.Substring(0, hauptFruchtKultur.Length - suffix.Length);
            }
            return hauptFruchtKultur;
        }
    }
}

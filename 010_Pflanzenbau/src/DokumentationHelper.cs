/*
 * Supplies prefilled crop documentation for a chosen activity, either from the activity's own
 * template or from the last finished documentation with a matching name.
 * TryGetPflanzenbauDokuTemplate hands back the template as it is.
 * TryGetPflanzenbauDokuFromVorauswahl deserializes a stored record and resets its per-run values,
 * so only reusable choices such as machines, people and inputs carry over. The second path runs
 * only while Buchungsvorschlaege.IsActive is set.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using ManagementBase;

namespace Pflanzenbau
{
    public class DokumentationHelper
    {
        /// <summary>
        /// Returns the template instance itself, not a copy, and only if it sets a seed variety,
        /// crop, harvest type or at least one machine, input, person or field. Otherwise it returns
        /// null, as it also does for non-Taetigkeit input.
        /// </summary>
        public static PflanzenbauDokumentation TryGetPflanzenbauDokuTemplate(object tätigkeitsObject)
        {
            PflanzenbauDokumentation doku = null;
            var taetigkeit = tätigkeitsObject as Taetigkeit;
            if (taetigkeit != null && taetigkeit.Template != null)
            {
                var dokuTemplate = taetigkeit.Template as PflanzenbauDokumentation;
                if (dokuTemplate != null)
                {
                    if (dokuTemplate.AussaatSorte != null ||
                        dokuTemplate.ErnteFrucht != null ||
                        dokuTemplate.HarvestType != null ||
                        (dokuTemplate.Maschinen != null && dokuTemplate.Maschinen.Count > 0) ||
                        (dokuTemplate.Mittel != null && dokuTemplate.Mittel.Count > 0) ||
                        (dokuTemplate.Personen != null && dokuTemplate.Personen.Count > 0) ||
                        (dokuTemplate.Schlaege != null && dokuTemplate.Schlaege.Count > 0) )
                    {
                        doku = dokuTemplate;
                    }
                }
            }
            return doku;
        }

        /// <summary>
        /// Returns null for a null object, for a type other than Taetigkeit or TaetigkeitNode (the
        /// name list stays empty), when suggestions are off, or when no finished documentation
        /// matches.
        /// </summary>
        public static PflanzenbauDokumentation TryGetPflanzenbauDokuFromVorauswahl(object tätigkeitsObject, string planungsGUID)
        {
            PflanzenbauDokumentation vorschlag = null;
            if (tätigkeitsObject != null)
            {
                var bezeichnungList = new List<string>();

                if (tätigkeitsObject is Taetigkeit)
                {
                    bezeichnungList.Add((tätigkeitsObject as Taetigkeit).Name);
                }
                else if (tätigkeitsObject is TaetigkeitNode)
                {
                    // A node contributes the names of all its activities, so a finished record
                    // matching any one of them counts.
                    bezeichnungList.AddRange((tätigkeitsObject as TaetigkeitNode).Taetigkeiten.Select(i => i.Name));
                }

                if (Buchungsvorschlaege.IsActive)
                {
                    // Searching from the end of the collection means the last matching entry is
                    // used; the loop stops at the first hit.
                    foreach (var pf in FinishedDocumentations.Instance.Reverse())
                    {
                        if (bezeichnungList.Contains(pf.Name))
                        {
                            // Deserializing gives a fresh object, so the resets below do not touch
                            // the stored record.
                            vorschlag = JsonConvert.DeserializeObject<PflanzenbauDokumentation>(pf.Content);
                            break;
                        }
                    }

                    if (vorschlag != null)
                    {
                        // The suggestion is dated now and its timings are cleared, so nothing from
                        // the earlier run is booked again.
                        vorschlag.Zeitpunkt = System.DateTime.Now;
                        vorschlag.ErsteStartzeit = null;
                        vorschlag.LetzteStoppzeit = null;
                        vorschlag.GesamtDauerInH = 0;

                        vorschlag.Schlaege.Clear();

                        vorschlag.Bemerkung = "";
                        vorschlag.Maschinen.ForEach(m =>
                        {
                            m.FlaecheInHa = 0;
                            m.Stunden = 0;
                            m.Leistungswert = null;
                            // The unit is read again from current master data and becomes null if
                            // the machine no longer exists.
                            m.Leistungseinheit = DataRetriever.GetMaschine(m.MaschineId)?.Leistungseinheit;
                        });
                        vorschlag.Personen.ForEach(p =>
                        {
                            p.Stunden = 0;
                            p.Leistungswert = null;
                            p.Leistungseinheit = DataRetriever.GetPerson(p.PersonId)?.Leistungseinheit;
                        });


                        // In der aktuellen Version wird das gelöscht
                        vorschlag.ErnteFrucht = null;
                        vorschlag.HarvestType = null;
                        // Machine entries that carry IsoMachineElements are dropped; entries whose
                        // IsoMachineElements is null stay in the list.
                        vorschlag.Maschinen = vorschlag.Maschinen.Where(mr => mr.IsoMachineElements == null).ToList();

                        // Links the suggestion to the given planning id rather than the one stored
                        // with the old record.
                        vorschlag.PlanungsGUID = planungsGUID;
                    }
                }
            }

            return vorschlag;
        }
    }
}

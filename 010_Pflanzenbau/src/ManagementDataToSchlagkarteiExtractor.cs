/*
 * Builds a Schlagkartei from ManagementData on a worker thread: one card per Schlag, plus the crop
 * names, the farm names and the current harvest year as a string. Each card copies the Schlag's
 * fields, resolves the farm name, groups the current plantings per crop, and renders the current
 * and previous crops as text lines. Cards are built from every Schlag before the last step removes
 * every Schlag of another harvest year from the caller's data. As a result, the returned kartei
 * still holds cards for all years, while data keeps only the current year's Schlaege.
 */
using System.Collections.Generic;
using Pflanzenbau.Data;
using System.Threading.Tasks;
using System.Linq;

namespace Pflanzenbau
{
    public class ManagementDataToSchlagkarteiExtractor
    {
        public static async Task<Schlagkartei> Extract(ManagementData data)
        {
            var schlagkartei = new Schlagkartei();

            // Everything runs inside Task.Run, including the removal from data.Schlaege, and an
            // exception thrown while building a card surfaces at this await.
            await Task.Run(() =>
            {
                schlagkartei.Karten = new List<SchlagkarteiKarte>();
                foreach (var schlag in data.Schlaege)
                {
                    AddSchlagkarteiKarte(schlagkartei, schlag, data);
                }
                schlagkartei.Früchte = (from frucht in data.Fruechte select frucht.Name).ToList();
                schlagkartei.Betriebe = (from betrieb in data.Betriebe select betrieb.Name).ToList();
                schlagkartei.AktuellesErntejahr = data.AktuellesErntejahr.ToString();
                data.Schlaege.RemoveAll(s => s.Erntejahr != data.AktuellesErntejahr);
            });
            return schlagkartei;
        }

        private static void AddSchlagkarteiKarte(Schlagkartei kartei, Schlag schlag, ManagementData data)
        {
            try
            {
                // A Schlag whose BetriebId matches no farm gets "?" as its farm name instead of
                // failing.
                var betrieb = data.Betriebe.Find(b => b.Id == schlag.BetriebId);
                var karte = new SchlagkarteiKarte
                {
                    Id = schlag.Id,
                    SchlagId = schlag.Id,
                    Name = schlag.Name,
                    Nummer = schlag.Nummer,
                    Flaeche = schlag.Flaeche,
                    Erntejahr = schlag.Erntejahr.ToString(),
                    Betrieb = betrieb?.Name ?? "?",
                    DuengeInfoSummary = schlag.DuengeInfoSummary,
                    DuengeInfoSummaryHerbst = schlag.DuengeInfoHerbst,
                    DuengeInfoSummaryFruehjahr = schlag.DuengeInfoFruehjahr,
                    PflanzenschutzInfoSummary = schlag.PflanzenschutzInfoSummary,
                    PflanzenschutzInfo = schlag.PflanzenschutzInfo,
                    DüngeInfos = schlag.DuengeInfo,
                    MaschinenInfos = schlag.MaschinenInfo,
                    BemerkungInfos = schlag.BemerkungInfo,
                    AussaatInfos = schlag.AussaatInfo,
                    ErnteInfos = schlag.ErnteInfo,
                    aktuelleFrüchteSummary = AngebautFrüchteDisplayStrings(schlag.AktuelleFruechte, data),
                    vorfrüchteSummary = AngebautFrüchteDisplayStrings(schlag.Vorfruechte, data),
                };
                // Groups the current plantings by FruchtId. For example, two plantings of one crop
                // with 2.5 and 1.5 ha become one entry with Fläche 4.0 and two Sorten entries, one
                // per planting. A crop or variety id with no match yields a null name.
                var fruechteInfos = from aktuelleFrucht in schlag.AktuelleFruechte
                                    group aktuelleFrucht by aktuelleFrucht.FruchtId into g
                                    select new FrüchteInfo
                                    {
                                        Name = (from f in data.Fruechte where f.Id == g.Key select f.Name).FirstOrDefault(),
                                        Fläche = (from f in g select f.Flaeche).Sum(),
                                        Sorten = (from f in g select (from s in data.Sorten where s.Id == f.SorteId select s.Name).FirstOrDefault()).ToList(),
                                    };
                karte.AktuelleFrüchte = fruechteInfos.ToList();

                kartei.Karten.Add(karte);
            }
            catch (System.Exception ex)
            {
                // Tags the exception with context and rethrows it with its original stack trace,
                // which aborts the whole extraction.
                ex.Data["Details"] = "Could not build SchlagkarteiKarte";
                throw;
            }
        }

        private static string AngebautFrüchteDisplayStrings(List<AngebauteFrucht> angebauteFrüchte, ManagementData data)
        {
            // The left joins keep a planting even when its crop or variety is unknown. Each
            // planting gives one line, and an empty list gives an empty string.
            var displayStrings = (from angebauteFrucht in angebauteFrüchte
                                  join frucht in data.Fruechte
                                  on angebauteFrucht.FruchtId
                                  equals frucht.Id
                                  into fruchtGroup

                                  from frucht in fruchtGroup.DefaultIfEmpty()

                                  join sorte in data.Sorten
                                  on angebauteFrucht.SorteId
                                  equals sorte.Id
                                  into sorteGroup

                                  from sorte in sorteGroup.DefaultIfEmpty()
                                  select FruchtName(frucht, sorte));
            return string.Join("\n", displayStrings);
        }

        private static string FruchtName(Frucht frucht, Sorte sorte)
        {
            if (frucht == null)
            {
                return Translate.FruchtKeine;
            }
            // For example, crop A with variety A shows just "A", crop A with variety B shows "A,
            // B", and a planting without a known crop shows Translate.FruchtKeine.
            if (sorte == null || frucht.Name == sorte.Name)
                return frucht.Name;
            else
                return frucht.Name + ", " + sorte.Name;
        }
    }
}

/*
 * Stores planned documentations for plant production as PflanzenbauPlanbuchung entries in a store
 * named "PlannedDocumentations", built from JSON. AddPlanbuchung deserializes one JSON text into a
 * PflanzenbauDokumentation and puts the wrapped booking into the store.
 * CreatePlannedDocumentations creates that store and runs the inherited persistence-version
 * handling on it before returning it. HandleVersionLower3 rewrites stored bookings so that every
 * person and machine carries the total worked area of the booking's fields, and DemoPlanbuchungen
 * supplies sample JSON in the same format.
 */
using System.Linq;
using System.Collections.Generic;

using Newtonsoft.Json;

using ManagementBase;

namespace Pflanzenbau
{
    public class PflanzenbauPlanbucher : ManagementBase.Planbucher
    {
        protected override void AddPlanbuchung(string json)
        {
            // The as-cast relies on PlannedDocumentations being the
            // BuchungsStore<PflanzenbauPlanbuchung> that CreatePlannedDocumentations creates.
            var dok = JsonConvert.DeserializeObject<Pflanzenbau.Data.PflanzenbauDokumentation>(json);
            (PlannedDocumentations as BuchungsStore<PflanzenbauPlanbuchung>).Put(new PflanzenbauPlanbuchung(dok));
        }

        protected override IBuchungsStore CreatePlannedDocumentations()
        {
            var plannedDocumentations = new BuchungsStore<PflanzenbauPlanbuchung>("PlannedDocumentations");

            // Older stored data is migrated here, before the store is handed back.
            HandleDifferentPersistenceVersions(plannedDocumentations);

            return plannedDocumentations;
        }

        public override void HandleVersionLower3<T>(BuchungsStore<T> store)
        {
            List<PflanzenbauPlanbuchung> updatedPlanbuchungen = new List<PflanzenbauPlanbuchung>();

            // Only entries of type PflanzenbauPlanbuchung are migrated; any other entries in the
            // store are left as they are.
            foreach (var plannedDocumentation in store.OfType<PflanzenbauPlanbuchung>())
            {
                // For example, fields of 12.778, 7.8769 and 10.7744 ha sum to 31.4293 ha, which
                // every person and machine then gets, replacing any area they had before.
                var schlagFlaeche = plannedDocumentation.Data.Schlaege.Select(s => s.BearbeitungsFlaecheInHa).Sum();

                plannedDocumentation.Data.Personen.ForEach(p => p.FlaecheInHa = schlagFlaeche);
                plannedDocumentation.Data.Maschinen.ForEach(m => m.FlaecheInHa = schlagFlaeche);

                updatedPlanbuchungen.Add(plannedDocumentation);
            }

            // Writing back happens after the enumeration has finished, so the store is not
            // modified while OfType is still reading from it.
            foreach (var plan in updatedPlanbuchungen)
            {
                store.Put(plan);
            }
        }

        protected override string[] DemoPlanbuchungen{
            get {
                // Each string is one serialized PflanzenbauDokumentation in the form that
                // AddPlanbuchung parses.
                return new string[]{
"{\"DatabaseGUID\":\"{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}\",\"PlanungsGUID\":\"KV214B6A4FDNzYxNTQwNzQ3fDN8VQ==\",\"AktuellesErntejahr\":2021,\"TaetigkeitId\":\"2\",\"BetriebsId\":\"1\",\"GesamtDauerInH\":0.0,\"Schlaege\":[{\"SchlagId\":\"1292\",\"BearbeitungsFlaecheInHa\":12.778},{\"SchlagId\":\"1291\",\"BearbeitungsFlaecheInHa\":7.8769},{\"SchlagId\":\"1288\",\"BearbeitungsFlaecheInHa\":10.774400000000002}],\"Personen\":[{\"PersonId\":\"14\"}],\"Maschinen\":[{\"MaschineId\":\"7\",\"FlaecheInHa\":31.429300000000005}],\"Zeitpunkt\":\"2021-05-27T00:00:00\"}",
"{\"DatabaseGUID\":\"{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}\",\"PlanungsGUID\":\"KV214B6A54BNzYxNTQwNzQ3fDJ8VQ==\",\"AktuellesErntejahr\":2021,\"TaetigkeitId\":\"7\",\"BetriebsId\":\"1\",\"GesamtDauerInH\":0.0,\"Schlaege\":[{\"SchlagId\":\"1314\",\"BearbeitungsFlaecheInHa\":7.4599},{\"SchlagId\":\"1294\",\"BearbeitungsFlaecheInHa\":6.9054}],\"Personen\":[{\"PersonId\":\"12\"}],\"Maschinen\":[{\"MaschineId\":\"41\",\"FlaecheInHa\":14.365300000000001},{\"MaschineId\":\"19\",\"FlaecheInHa\":14.365300000000001}],\"Mittel\":[{\"MittelId\":\"2\",\"MengeProHa\":100.0,\"EinheitId\":\"8\",\"IsoDDI\":0,\"IsoWert\":0}],\"Zeitpunkt\":\"2021-09-29T00:00:00\"}",
"{\"DatabaseGUID\":\"{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}\",\"PlanungsGUID\":\"KV214B6A54BNzYxNTQwNzQ3fDJ8VQ==\",\"AktuellesErntejahr\":2021,\"TaetigkeitId\":\"7\",\"BetriebsId\":\"1\",\"GesamtDauerInH\":0.0,\"Schlaege\":[{\"SchlagId\":\"1314\",\"BearbeitungsFlaecheInHa\":7.4599},{\"SchlagId\":\"1294\",\"BearbeitungsFlaecheInHa\":6.9054}],\"Personen\":[{\"PersonId\":\"12\"}],\"Maschinen\":[{\"MaschineId\":\"41\",\"FlaecheInHa\":14.365300000000001},{\"MaschineId\":\"19\",\"FlaecheInHa\":14.365300000000001}],\"Mittel\":[{\"MittelId\":\"2\",\"MengeProHa\":100.0,\"EinheitId\":\"8\",\"IsoDDI\":0,\"IsoWert\":0}],\"Zeitpunkt\":\"2021-09-29T00:00:00\"}",
"{\"DatabaseGUID\":\"{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}\",\"PlanungsGUID\":\"KV214B6A58ANzYxNTQwNzQ3fDZ8VQ==\",\"AktuellesErntejahr\":2021,\"TaetigkeitId\":\"202\",\"BetriebsId\":\"1\",\"GesamtDauerInH\":0.0,\"Schlaege\":[{\"SchlagId\":\"1443\",\"BearbeitungsFlaecheInHa\":8.8012}],\"Personen\":[{\"PersonId\":\"12\"}],\"Maschinen\":[{\"MaschineId\":\"18\",\"FlaecheInHa\":8.8012},{\"MaschineId\":\"19\",\"FlaecheInHa\":8.8012}],\"Mittel\":[{\"MittelId\":\"147\",\"MengeProHa\":180.0,\"EinheitId\":\"3\",\"IsoDDI\":0,\"IsoWert\":0},{\"MittelId\":\"166\",\"MengeProHa\":1.2,\"EinheitId\":\"3\",\"IsoDDI\":0,\"IsoWert\":0},{\"MittelId\":\"58\",\"MengeProHa\":0.03,\"EinheitId\":\"3\",\"IsoDDI\":0,\"IsoWert\":0},{\"MittelId\":\"152\",\"MengeProHa\":200.0,\"EinheitId\":\"7\",\"IsoDDI\":0,\"IsoWert\":0},{\"MittelId\":\"1\",\"MengeProHa\":30.0,\"EinheitId\":\"3\",\"IsoDDI\":0,\"IsoWert\":0}],\"Zeitpunkt\":\"2021-04-13T00:00:00\"}",
                };
            }
        }
    }
}

/*
 * Seeds a demo backend with two fixed open bookings. Each booking lists fields with worked area, a
 * person, machines and inputs. The demo documentations are parsed from inline JSON, wrapped as
 * open bookings and put into the store given to the constructor. Deserialization and field-card
 * extraction go to the base class unchanged.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

using Newtonsoft.Json;

using BrabeTia;
using ManagementBase.Backends;
using ManagementBase.Data;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau.Backends
{
    public class PflanzenbauDemoBackend : DemoBackend
    {   
        /// <summary>
        /// Store that receives the demo bookings; this class only writes to it.
        /// </summary>
        IBuchungsStore openDocumentations;

        public PflanzenbauDemoBackend(IBuchungsStore openDocumentations, Func<string, ManagementDataBase> deserialize, Func<ManagementDataBase, Task<Kartei>> extractKartei) : base (deserialize, extractKartei)
        {
            this.openDocumentations = openDocumentations;
        }

        protected override void AddOpenDocumentations()
        {
            // Each machine's area is the sum of the field areas: 6.9054 + 7.47 = 14.3754 ha here,
            // and 6.9054 + 7.47 + 22.9048 + 4.28 = 41.5602 ha in the second record.
            var doc = JsonConvert.DeserializeObject<PflanzenbauDokumentation>("{\"DatabaseGUID\":\"{430266D0-3295-4402-806D-7E414667A50C}\",\"PlanungsGUID\":\"KV20AC72A33LTIwODQ3MzE2NjR8N3xV\",\"AktuellesErntejahr\":2017,\"TaetigkeitId\":\"7\",\"BetriebsId\":\"1\",\"GesamtDauerInH\":0.0,\"Schlaege\":[{\"SchlagId\":\"1361\",\"BearbeitungsFlaecheInHa\":6.9054},{\"SchlagId\":\"1381\",\"BearbeitungsFlaecheInHa\":7.47}],\"Personen\":[{\"PersonId\":\"14\"}],\"Maschinen\":[{\"MaschineId\":\"19\",\"FlaecheInHa\":14.375399999999999},{\"MaschineId\":\"41\",\"FlaecheInHa\":14.375399999999999}],\"Mittel\":[{\"MittelId\":\"2\",\"MengeProHa\":100.0,\"EinheitId\":\"8\",\"IsoDDI\":0,\"IsoWert\":0}],\"Zeitpunkt\":\"2016-09-29T00:00:00\"}");
            var doc2 = JsonConvert.DeserializeObject<PflanzenbauDokumentation>("{\"DatabaseGUID\":\"{430266D0-3295-4402-806D-7E414667A50C}\",\"PlanungsGUID\":\"KV20AC72C07LTIwODQ3MzE2NjR8MXxV\",\"AktuellesErntejahr\":2017,\"TaetigkeitId\":\"202\",\"BetriebsId\":\"1\",\"GesamtDauerInH\":0.0,\"Schlaege\":[{\"SchlagId\":\"1361\",\"BearbeitungsFlaecheInHa\":6.9054},{\"SchlagId\":\"1381\",\"BearbeitungsFlaecheInHa\":7.47},{\"SchlagId\":\"1481\",\"BearbeitungsFlaecheInHa\":22.9048},{\"SchlagId\":\"1514\",\"BearbeitungsFlaecheInHa\":4.28}],\"Personen\":[{\"PersonId\":\"1\"}],\"Maschinen\":[{\"MaschineId\":\"18\",\"FlaecheInHa\":41.5602},{\"MaschineId\":\"19\",\"FlaecheInHa\":41.5602}],\"Mittel\":[{\"MittelId\":\"147\",\"MengeProHa\":180.0,\"EinheitId\":\"3\",\"IsoDDI\":0,\"IsoWert\":0},{\"MittelId\":\"161\",\"MengeProHa\":1.2,\"EinheitId\":\"3\",\"IsoDDI\":0,\"IsoWert\":0}],\"Zeitpunkt\":\"2016-11-10T00:00:00\"}");
            // Each parsed documentation is wrapped in an open booking before it goes into the
            // store; a second call puts both again.
            openDocumentations.Put(new PflanzenbauOffeneBuchung(doc));
            openDocumentations.Put(new PflanzenbauOffeneBuchung(doc2));
        }
    }
}

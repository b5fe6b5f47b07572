using System;
using System.Linq;
using ManagementBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    /// <summary>
    /// Builds the body for POST /cropmnp/v1.0/operations from a finished documentation, in the
    /// operation-activity shape that FenriNiaToStammdatenConverter.ConvertTaetigkeit reads.
    /// </summary>
    public class DokumentationToFenriNiaConverter
    {
        /// <summary>
        /// The stored converted body if there is one (ids in it are kept current), else a fresh one.
        /// </summary>
        public static string Convert(IPublishableItem item)
        {
            if (item is PflanzenbauPublishableForm form && form.ConvertedContent != null)
                return form.ConvertedContent;
            return Convert(JsonConvert.DeserializeObject<PflanzenbauDokumentation>(item.Content)).ToString(Formatting.None);
        }

        public static string Convert(PflanzenbauPublishableForm form)
        {
            return Convert(JsonConvert.DeserializeObject<PflanzenbauDokumentation>(form.Content)).ToString(Formatting.None);
        }

        public static JObject Convert(PflanzenbauDokumentation doc)
        {
            var taetigkeit = DataRetriever.GetTätigkeit(doc.TaetigkeitId);
            var operation = new JObject
            {
                ["id"] = doc.TaetigkeitId,
                ["activityName"] = taetigkeit.Name,
                ["activities"] = new JArray(taetigkeit.AuswahlFelder ?? new string[0]),
                ["status"] = "DONE",
                ["comment"] = string.IsNullOrEmpty(doc.Bemerkung) ? new JObject() : new JObject { ["comment"] = doc.Bemerkung },
                ["startDate"] = new DateTimeOffset(doc.Zeitpunkt).ToUnixTimeMilliseconds(),
                ["resources"] = new JArray(
                    doc.Personen.Select(p => Resource("PERSON", p.PersonId, p, p.Stunden, p.FlaecheInHa))
                    .Concat(doc.Maschinen.Select(m => Resource("MACHINE", m.MaschineId, m, m.Stunden, m.FlaecheInHa)))),
                ["supplies"] = new JArray(doc.Mittel.Select(m => Supply(SupplyType(m.MittelId), m.MittelId, m.MengeProHa, m.EinheitId))),
                ["products"] = new JArray(),
                ["assets"] = new JArray(doc.Schlaege.Select(s => new JObject { ["assetType"] = "FIELD", ["id"] = s.SchlagId, ["amount"] = s.BearbeitungsFlaecheInHa })),
            };
            // The planned task this documentation carries out.
            if (doc.PlanungsGUID != null)
                operation["taskId"] = doc.PlanungsGUID;
            if (doc.AussaatSorte != null)
                ((JArray)operation["supplies"]).Add(Supply("SEED", doc.AussaatSorte.SorteId, doc.AussaatSorte.MengeProHa, doc.AussaatSorte.EinheitId));

            // The harvest: the crop with its total, or the harvest type (productType, amount, unit)
            // for the crop of the first field.
            var product = doc.HarvestType != null ? (JObject)doc.HarvestType.DeepClone() : null;
            if (doc.ErnteFrucht != null)
            {
                product = product ?? new JObject();
                product["productId"] = doc.ErnteFrucht.FruchtId;
                product["unit"] = doc.ErnteFrucht.EinheitId;
                product["amount"] = doc.ErnteFrucht.MengeGesamt;
            }
            else if (product != null)
            {
                var schlag = doc.Schlaege.Select(s => DataRetriever.GetSchlag(s.SchlagId)).FirstOrDefault(s => s != null);
                product["productId"] = schlag?.AktuelleFruechte.FirstOrDefault()?.FruchtId;
            }
            if (product != null)
                ((JArray)operation["products"]).Add(product);
            return operation;
        }

        /// <summary>
        /// A documentation that cannot be read or names no field or activity can't be sent.
        /// </summary>
        public static bool IsCorrupt(PflanzenbauPublishableForm form)
        {
            try
            {
                var doc = JsonConvert.DeserializeObject<PflanzenbauDokumentation>(form.Content);
                return doc == null || string.IsNullOrEmpty(doc.TaetigkeitId) || !doc.Schlaege.Any(s => !string.IsNullOrEmpty(s.SchlagId));
            }
            catch (JsonException)
            {
                return true;
            }
        }

        static JObject Resource(string type, string id, ResourceReference reference, double? stunden, double? flaeche)
        {
            return new JObject
            {
                ["resourceType"] = type,
                ["resourceId"] = id,
                ["unit"] = reference.Leistungseinheit?.Id ?? "TIME_H",
                ["amount"] = reference.Leistungswert ?? stunden ?? 0,
                ["workedArea"] = flaeche ?? 0,
            };
        }

        static JObject Supply(string type, string id, double amountPerArea, string unit)
        {
            return new JObject { ["supplyType"] = type, ["supplyId"] = id, ["amountPerArea"] = amountPerArea, ["unit"] = unit };
        }

        /// <summary>
        /// Plant protectants by their top group; the rest are fertilizers (the root holds the BASE
        /// fertilizers).
        /// </summary>
        static string SupplyType(string mittelId)
        {
            var mittel = DataRetriever.GetMittel(mittelId);
            return mittel != null && DataRetriever.GetMittelMainType(mittel) == "PLANT_PROTECTANTS" ? "PLANTPROTECTANT" : "FERTILIZER";
        }
    }
}

using System.Linq;
using ManagementBase.Backends;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    /// <summary>
    /// Catalogue of fertilizers or plant protectants, kept up to date by the backend's diffs.
    /// </summary>
    public class MittelRessourceList : RessourceList<Mittel>
    {
        public MittelRessourceList(string storageKey) : base(storageKey)
        {
        }

        /// <summary>
        /// Applies a diff {"fertilizers"|"plantProtectants": [{id, status NEW/UPDATED/DELETED,
        /// name|tradename, unit, type|scope}]}: each listed id is replaced, DELETED ones removed.
        /// </summary>
        public override object Import(string json)
        {
            var diff = JObject.Parse(json).Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault() ?? new JArray();
            if (!diff.Any())
                return ImporterResult.UnchangedContent;

            var ids = diff.Select(m => m.Value<string>("id")).ToList();
            var content = Content.Where(m => !ids.Contains(m.Id)).ToList();
            content.AddRange(diff.Where(m => m.Value<string>("status") != "DELETED").Select(CreateMittel));
            Content = content;
            return ImporterResult.SuccessfullyUpdatedContent;
        }

        static Mittel CreateMittel(JToken item)
        {
            return new Mittel
            {
                Id = item.Value<string>("id"),
                UUID = item.Value<string>("id"),
                Name = item.Value<string>("name") ?? item.Value<string>("tradename"),
                MittelGruppeIdTx = item.Value<string>("type") ?? item.Value<string>("scope"),
                Einheit = FenriNiaConverter.ConvertEinheit(item.Value<string>("unit")),
            };
        }
    }
}

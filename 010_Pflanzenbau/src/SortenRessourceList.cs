/*
 * Keeps the seed (Sorte) catalog as the list content, and keeps the cultures (Frucht) the seeds
 * belong to under a second storage key. Import applies a JSON diff with "seeds" and "cultures"
 * arrays to copies of both lists and stores them only after every change has been applied.
 * Cultures are read lazily and cached. Clear removes both the stored cultures and the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Data;
using Pflanzenbau.Backend;
using ManagementBase.Backends;

namespace Pflanzenbau
{
    public class SortenRessourceList : RessourceList<Sorte>
    {
        private string storageKeyCultures;
        private List<Frucht> cultures;
        /// <summary>
        /// Loads the cultures on first read, defaulting to an empty list. The setter writes the
        /// JSON to storage before it replaces the cache.
        /// </summary>
        public List<Frucht> Fruechte {
            get {
                if (cultures == null) {
                    var storedJson = storage.Get(storageKeyCultures, "[]");
                    cultures = JsonConvert.DeserializeObject<List<Frucht>>(storedJson);
                }
                return cultures;
            }
            set {
                storage.Put(storageKeyCultures, JsonConvert.SerializeObject(value));
                cultures = value;
            }
        }
        public SortenRessourceList(string storageKeySeeds, string storageKeyCultures) : base(storageKeySeeds)
        {
            this.storageKeyCultures = storageKeyCultures;
        }

        /// <summary>
        /// Returns null when no culture has the seed's FruchtId.
        /// </summary>
        public Frucht GetFrucht(Sorte seed)
        {
            return Fruechte.FirstOrDefault(f => f.Id == seed.FruchtId);
        }

        /// <summary>
        /// Maps catalog entries using the catalog id as both Id and UUID; ConvertSeeds does the
        /// same and keeps the culture id as FruchtId.
        /// </summary>
        static List<Frucht> ConvertFruechte(List<KatalogFrucht> data)
        {
            return data.Select(f => new Frucht
            {
                Id = f.id,
                UUID = f.id,
                Name = f.name
            }).ToList();
        }

        static List<Sorte> ConvertSeeds(List<KatalogSorte> data)
        {
            return data.Select(s => new Sorte
            {
                Id = s.id,
                UUID = s.id,
                Name = s.name,
                FruchtId = s.cultureId
            }).ToList();
        }

        public override object Import(string json)
        {
            var jObjectImport = JObject.Parse(json);
            var arraySeedsToImport = jObjectImport["seeds"] as JArray;
            var arrayCulturesToImport = jObjectImport["cultures"] as JArray;

            // The diff counts as unchanged only when both arrays are empty; a diff that holds only
            // cultures still runs the full update below.
            if (!arraySeedsToImport.Any() && !arrayCulturesToImport.Any()) {
                // Received diff is empty meaning there are no changes
                return ImporterResult.UnchangedContent;
            }

            // The serialize and deserialize round trip makes a deep copy, so Content stays
            // untouched until the whole diff is applied.
            var currentContent = JsonConvert.DeserializeObject<List<Sorte>>(JsonConvert.SerializeObject(Content));

            // Each status first removes the entries that have the diff's ids and then re-adds them
            // from the diff, so UPDATED entries get replaced and NEW entries never appear twice.
            // For example, content [A, B] with the diff A DELETED, B UPDATED, C NEW gives [B]
            // after DELETED, then [] and [B'] for UPDATED, and [B', C] after NEW.
            DeleteSeedsWithStatus(currentContent, arraySeedsToImport, "DELETED");
            DeleteSeedsWithStatus(currentContent, arraySeedsToImport, "UPDATED");
            AddSeedsWithStatus(currentContent, arraySeedsToImport, "UPDATED");
            DeleteSeedsWithStatus(currentContent, arraySeedsToImport, "NEW");
            AddSeedsWithStatus(currentContent, arraySeedsToImport, "NEW");

            var currentCultures = JsonConvert.DeserializeObject<List<Frucht>>(JsonConvert.SerializeObject(Fruechte));
            UpdateCultures(currentCultures, arrayCulturesToImport);

            Fruechte = currentCultures;
            storage.Put(storageKeyCultures, JsonConvert.SerializeObject(Fruechte));
            Content = currentContent;

            return ImporterResult.SuccessfullyUpdatedContent;
        }

        static private void UpdateCultures(List<Frucht> cultures, JArray culturesToImport)
        {
            // Each culture in the diff replaces an existing one with the same id or is appended.
            // ToList takes a snapshot, so removing entries from the list inside the loop is
            // allowed.
            var cultureIdsToUpdate = culturesToImport.Select(f => f.Value<string>("id"));
            foreach (var frucht in cultures.Where(f => cultureIdsToUpdate.Contains(f.Id)).ToList()) {
                cultures.Remove(frucht);
            }
            AddNewCultures(cultures, culturesToImport);
        }

        static private void AddNewCultures(List<Frucht> cultures, JArray culturesToImport)
        {
            cultures.AddRange(culturesToImport.Select(f => CreateCulturePoco(f)));
        }

        static private void AddSeedsWithStatus(List<Sorte> currentContent, JArray seedsDiff, string status)
        {
            var seedsWithStatus = seedsDiff.Where(m => m.Value<string>("status") == status).ToList();
            currentContent.AddRange(seedsWithStatus.Select(s => CreateSeedPoco(s)));
        }

        static private void DeleteSeedsWithStatus(List<Sorte> currentContent, JArray seedsDiff, string status)
        {
            var removedIds = seedsDiff.Where(m => m.Value<string>("status") == status)
                                          .Select(m => m.Value<string>("id")).ToList();
            currentContent.RemoveAll(s => removedIds.Contains(s.Id));
        }

        static private Sorte CreateSeedPoco(JToken seed)
        {
            // Name and ShortName both take the diff's name. The unit string goes through
            // FenriNiaConverter.ConvertEinheit.
            return new Sorte
            {
                Name = seed.Value<string>("name"),
                ShortName = seed.Value<string>("name"),
                Id = seed.Value<string>("id"),
                UUID = seed.Value<string>("id"),
                FruchtId = seed.Value<string>("cultureId"),
                EinheitSaatgut = FenriNiaConverter.ConvertEinheit(seed.Value<string>("unit"))
            };
        }

        static private Frucht CreateCulturePoco(JToken culture)
        {
            return new Frucht
            {
                Name = culture.Value<string>("name"),
                Id = culture.Value<string>("id"),
                UUID = culture.Value<string>("id")
            };
        }

        /// <summary>
        /// Resetting the cache makes the next read of Fruechte load from storage again, which then
        /// gives an empty list.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            storage.Delete(storageKeyCultures);
            cultures = null;
        }
    }
}

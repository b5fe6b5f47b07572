/*
 * Downloads planned activities from the server, converts them, keeps the persisted list of planned
 * activities up to date and turns each new one into a planned booking. On construction it prunes
 * the persisted list to activities that an open documentation or a stored planned booking still
 * refers to by PlanungsGUID. It also subscribes CleanUp to the data center's reset. The static
 * helpers share one pattern: read the current list, change it, then write it back through
 * ReplaceGeplanteTaetigkeiten, which updates both CurrentGeplanteTaetigkeiten and the stored JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManagementBase;
using ManagementBase.Backends;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Converter;
using Pflanzenbau.Data;

namespace Pflanzenbau.Backend
{
    public class FenriNiaPflanzenbauPlanbuchungsUpdater : FenriNiaPlanbuchungsUpdater
    {
        private readonly IBuchungsStore plannedDocumentationStore;
        private readonly PlannedDocumentationNotification plannedDocumentationNotification;

        public FenriNiaPflanzenbauPlanbuchungsUpdater(IBuchungsStore plannedDocumentationStore, PlannedDocumentationNotification plannedDocumentationNotification, string id, FenriNiaDownloader downloader) : base(id, downloader, ConvertPlanbuchungen)
        {
            this.plannedDocumentationStore = plannedDocumentationStore;
            this.plannedDocumentationNotification = plannedDocumentationNotification;

            // CleanUp clears the planned activities when the data center finishes a reset and then
            // unsubscribes itself, so it runs once per instance.
            SharedManagementApp.Instance.DataCenter.ResetComplete += CleanUp;

            var offeneBuchungen = SharedManagementApp.Instance.OpenDocumentations;
            // Keeps an activity only if some open documentation or stored planned booking has its
            // Id as PlanungsGUID; all other entries are dropped and the filtered list is
            // persisted.
            ReplaceGeplanteTaetigkeiten(GetGeplanteTaetigkeiten().Where(i => offeneBuchungen.Any(j => (j.BaseData as PflanzenbauDokumentation).PlanungsGUID == i.Id)
                                                                          || plannedDocumentationStore.Any(k => (k.BaseData as PflanzenbauDokumentation).PlanungsGUID == i.Id))
                                                                          .ToList());
            UpdateAvailable += OnPlanbuchungUpdateAvailable;
        }

        private static readonly Func<string, object> ConvertPlanbuchungen = (json) =>
        {
            // The server answer must be a JSON array; each element becomes one Taetigkeit, and
            // other JSON makes JArray.Parse throw.
            var jArray = JArray.Parse(json);
            var result = new List<Taetigkeit>();
            foreach (var plan in jArray)
            {
                result.Add(FenriNiaToPlannedDocumentationConverter.Convert(plan, null));
            }
            return result;
        };

        private void OnPlanbuchungUpdateAvailable(object update)
        {
            var geplanteTaetigkeiten = update as List<Taetigkeit>;
            // An empty download changes nothing: no persistence, no new bookings, no notification.
            if (geplanteTaetigkeiten.Count == 0) return;
            // New activities are appended to the persisted list before bookings are created, so
            // ContainsId already finds them.
            AddGeplanteTaetigkeiten(geplanteTaetigkeiten);
            var plannedDocumentations = new List<PflanzenbauPlanbuchung>();
            foreach (var taetigkeit in geplanteTaetigkeiten)
            {
                // Each activity's Template becomes a planned booking that is stored at once and
                // collected for a single notification with all new bookings.
                var planbuchung = new PflanzenbauPlanbuchung(taetigkeit.Template);
                plannedDocumentationStore.Put(planbuchung);
                plannedDocumentations.Add(planbuchung);
            }
            plannedDocumentationNotification.NewPlannedDocumentationsReceived(plannedDocumentations);
        }

        private void CleanUp()
        {
            // Persists an empty list, which overwrites the stored JSON as well as the in-memory
            // list.
            ReplaceGeplanteTaetigkeiten(new List<Taetigkeit>());
            SharedManagementApp.Instance.DataCenter.ResetComplete -= CleanUp;
        }

        public static void AddGeplanteTaetigkeiten(List<Taetigkeit> geplanteTaetigkeiten)
        {
            var currentPlanbuchungen = GetGeplanteTaetigkeiten();
            // Appends without checking Ids, so an activity received twice appears twice.
            currentPlanbuchungen.AddRange(geplanteTaetigkeiten);
            ReplaceGeplanteTaetigkeiten(currentPlanbuchungen);
        }
        public static void ReplaceGeplanteTaetigkeiten(List<Taetigkeit> geplanteTaetigkeiten)
        {
            CurrentGeplanteTaetigkeiten = geplanteTaetigkeiten;
            // The whole list is serialized to JSON and stored under
            // FenriNiaPlanbuchungsIdentifier, replacing the previous entry.
            FenriNiaPlanbuchungsTaetigkeiten.Put(FenriNiaPlanbuchungsIdentifier, JsonConvert.SerializeObject(geplanteTaetigkeiten));
        }
        public static void RemoveId(string id)
        {
            var currentPlanbuchungen = GetGeplanteTaetigkeiten();
            var taetigkeit = currentPlanbuchungen.Find(i => i.Id == id);
            // Removes only the first activity with that Id; the list is written back even when
            // nothing matched.
            if (taetigkeit != null) currentPlanbuchungen.Remove(taetigkeit);
            ReplaceGeplanteTaetigkeiten(currentPlanbuchungen);
        }
        public static Boolean ContainsId(string id)
        {
            // Checks the current list, so it sees additions made by AddGeplanteTaetigkeiten and
            // removals made by RemoveId.
            return GetGeplanteTaetigkeiten().Any(i => i.Id == id);
        }
    }
}

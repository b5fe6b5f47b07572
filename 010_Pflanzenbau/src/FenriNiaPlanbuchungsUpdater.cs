/*
 * Keeps the list of planned activities (Taetigkeit) in a shared storage group and in a static
 * in-memory cache that all updater subclasses use. GetGeplanteTaetigkeiten deserializes the stored
 * JSON on first use and returns that same list afterwards. Each subclass constructor first runs a
 * storage move that copies the list from the ungrouped storage into the named group. It then
 * records persistence version 2, so later runs skip the move.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using PerpetualEngine.Storage;
using ManagementBase.Backends;
using Pflanzenbau.Backend;

namespace Pflanzenbau
{
    public abstract class FenriNiaPlanbuchungsUpdater : FenriNiaUpdater
    {
        public static readonly string FenriNiaPlanbuchungsIdentifier = "FenriNiaPlanbuchungsTaetigkeitenIdentifier";
        public static SimpleStorage FenriNiaPlanbuchungsTaetigkeiten = SimpleStorage.EditGroup(FenriNiaPlanbuchungsIdentifier);

        /// <summary>
        /// Shared by all instances. While it is non-null it is returned as is, so changes written
        /// to storage later are seen only after it is set back to null.
        /// </summary>
        public static List<Taetigkeit> CurrentGeplanteTaetigkeiten;

        public static List<Taetigkeit> GetGeplanteTaetigkeiten()
        {
            if (CurrentGeplanteTaetigkeiten == null) {
                CurrentGeplanteTaetigkeiten = JsonConvert.DeserializeObject<List<Taetigkeit>>(FenriNiaPlanbuchungsTaetigkeiten.Get(FenriNiaPlanbuchungsIdentifier, "[]"));
            }
            return CurrentGeplanteTaetigkeiten;
        }

        protected FenriNiaPlanbuchungsUpdater(String id, FenriNiaDownloader downloader, Func<string, object> converter): base(id, downloader, converter)
        {
            HandleDifferentPersistenceVersions();
        }

        private void HandleDifferentPersistenceVersions()
        {
            var persistenceVersions = SimpleStorage.EditGroup("persistenceVersion");
            // A device with no recorded version counts as version 1, so the move below is tried
            // once. If no old entry exists, nothing is copied.
            var persistenceVersion = persistenceVersions.Get<int>("taetigkeitenIdentifier", 1);
            if (persistenceVersion < 2) {
                var oldPlanbuchungsIdentifier = SimpleStorage.EditGroup(null).Get("FenriNiaPlanbuchungsTaetigkeitenIdentifier");
                if (oldPlanbuchungsIdentifier != null) {
                    FenriNiaPlanbuchungsTaetigkeiten.Put(FenriNiaPlanbuchungsIdentifier, oldPlanbuchungsIdentifier);
                    SimpleStorage.EditGroup(null).Delete("FenriNiaPlanbuchungsTaetigkeitenIdentifier");
                }
            }
            persistenceVersions.Put<int>("taetigkeitenIdentifier", 2);
        }
    }
}

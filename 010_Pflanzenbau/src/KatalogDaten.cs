/*
 * Holds the three static catalog lists (seed varieties with their crops, fertilizers, plant
 * protectants) and connects them to the rest of the app. CreateUpdaters pairs each list with a
 * downloader so background updates fill it, and the Set methods replace a list's contents
 * directly. Activate copies one catalog entry into the master data, and ClearKatalogStorage
 * empties all three lists on a coupling reset once Init has hooked it.
 */
using System.Collections.Generic;
using System.Linq;
using ManagementBase.Backends;
using ManagementBase;
using BrabeTia;
using Pflanzenbau.Backend;
using Pflanzenbau.Backends;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class KatalogDaten
    {
        /// <summary>
        /// The updaters, the Set methods and ClearKatalogStorage all act on these same shared
        /// instances.
        /// </summary>
        public static SortenRessourceList Sorten = new SortenRessourceList("Sorten", "Fruechte");
        public static RessourceList<Mittel> Düngemittel = new MittelRessourceList("Duengemittel");
        public static RessourceList<Mittel> Pflanzenschutz = new MittelRessourceList("Pflanzenschutz");

        /// <summary>
        /// Each downloader gets "since" as its query parameter name; fertilizer and protectant URLs
        /// are built from the host, e.g. host + "/catalog/v1.0/fertilizers".
        /// </summary>
        public static FenriNiaUpdater[] CreateUpdaters(FenriNiaPflanzenbauBackend backend)
        {
            FenriNiaPflanzenbauBackend.Configuration conf = SharedFenriNiaPflanzenbauApp.GetFenriNiaConfiguration();

            List<FenriNiaUpdater> list = new List<FenriNiaUpdater>();
            SortenUpdater<Sorte> sortenUpdater = new SortenUpdater<Sorte>(
                backend.CreateKatalogDownloader(conf.SortenUri, "since"), Sorten);
            list.Add(sortenUpdater);

            FenriNiaRessourceListUpdater<Mittel> duengemittel = new FenriNiaRessourceListUpdater<Mittel>(
                backend.CreateKatalogDownloader(conf.Host + "/catalog/v1.0/fertilizers", "since"), Düngemittel);
            list.Add(duengemittel);
            FenriNiaRessourceListUpdater<Mittel> pflanzenschutz = new FenriNiaRessourceListUpdater<Mittel>(
                backend.CreateKatalogDownloader(conf.Host + "/catalog/v1.0/plantProtectants", "since"), Pflanzenschutz);
            list.Add(pflanzenschutz);

            return list.ToArray();
        }

        public static void Init()
        {
            // Removing before adding keeps a single subscription even if Init runs more than once.
            MessageBus.OnResetKopplung -= ClearKatalogStorage;
            MessageBus.OnResetKopplung += ClearKatalogStorage;
        }

        public static void SetSortenFruechte(List<Sorte> sorten, List<Frucht> fruechte)
        {
            Sorten.Fruechte = fruechte;
            Sorten.Content = sorten;
        }

        public static void SetDuengemittel(List<Mittel> düngemittel)
        {
            Düngemittel.Content = düngemittel;
        }

        public static void SetPflanzenschutzmittel(List<Mittel> pflanzenschutzmittel)
        {
            Pflanzenschutz.Content = pflanzenschutzmittel;
        }

        public static void Activate(Stammdatum data)
        {
            // Sorte: Wenn diese noch nicht existiert, dann eine neue Frucht hinzufügen
            if (data is Sorte)
            {
                Sorte sorte = data as Sorte;
                // A variety whose crop is not yet in the master data would point at a missing
                // crop, so the crop is taken from the catalog and inserted first; if the catalog
                // has none, only the variety is inserted.
                Frucht frucht = DataRetriever.GetFrucht(sorte.FruchtId);
                if (frucht == null)
                {
                    Frucht newFrucht = Sorten.GetFrucht(sorte);
                    if (newFrucht != null)
                    {
                        DataRetriever.Insert(newFrucht, notify: true);
                    }
                }
            }

            DataRetriever.Insert(data, notify: true);
        }

        public static void ClearKatalogStorage()
        {
            Sorten.Clear();
            Düngemittel.Clear();
            Pflanzenschutz.Clear();
        }
    }
}

/*
 * Provides static lookups over the shared ManagementData for farms, Schläge, Früchte, Sorten,
 * machines, people, activities, Mittel and units, and an Insert method for new master data. Each
 * lookup reads the ManagementData property again, so it always sees the current base-class data.
 * Most methods do not check that data for null, and fail if it is missing. Activities and Mittel
 * are stored as trees, which are searched recursively and depth-first. Insert writes each record
 * to the new-master-data cache and to the in-memory collections, then can notify listeners.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Pflanzenbau.Data;
using static ManagementBase.DataRetriever;
using ManagementBase;
using PerpetualEngine;

namespace Pflanzenbau
{
    /// <summary>
    /// Class with static methods for easier access of data
    /// </summary>
    public class DataRetriever : ManagementBase.DataRetriever
    {
        /// <summary>
        /// Returns the base class's data typed as this module's ManagementData.
        /// </summary>
        public static ManagementData ManagementData
        {
            get
            {
                // The "as" cast gives null when the base data is of another type, so callers
                // without null checks then throw.
                return ManagementBase.DataRetriever.ManagementData as ManagementData;
            }
        }

        /// <summary>
        /// Retrieves a list of all farms sorted by the length of their name
        /// </summary>
        public static List<Betrieb> GetFirms() => ManagementData.Betriebe?.OrderByDescending(b => b.Name.Length).ToList() ?? new List<Betrieb>();

        /// <summary>
        /// Retrieves the first farm with the given id
        /// </summary>
        public static Betrieb GetFirm(string firmId)
        {
            var manData = ManagementData;
            // When no data or farm list is loaded, a placeholder farm is built that is not part of
            // any collection, named with the unknown label and the id.
            if (manData == null || manData.Betriebe == null)
                return new Betrieb { Id = firmId, Name = Translate.Unbekannt + ": " + firmId };
            // Find returns the first farm with that id, or null when none matches.
            return manData.Betriebe.Find(b => b.Id == firmId);
        }

        /// <summary>
        /// Retrieves the first farm with the Schlag with the given id
        /// </summary>
        public static Betrieb GetFirmForSchlagId(string schlagId)
        {
            // An unknown Schlag id passes a single space as the farm id, which matches only a farm
            // whose Id is " ".
            Schlag s = GetCurrentSchläge().FirstOrDefault(cs => cs.Id == schlagId);
            return GetFirm(s != null ? s.BetriebId : " ");
        }

        /// <summary>
        /// Retrieves the farm with the most Schläge from a list of all farms
        /// </summary>
        public static Betrieb GetFirmWithMostSchläge() => GetFirms().OrderBy(b => GetSchläge(b.Id, GetCurrentErntejahr()).Count).Last();

        /// <summary>
        /// Both calls are extension methods on the Schlaege collection, which is not null-checked
        /// here; ToList copies the result into a new list.
        /// </summary>
        public static List<Schlag> GetCurrentSchläge()
        {
            var schläge = ManagementData.Schlaege.GetCurrentSchläge()
                                        .GetSorted ();
            return schläge.ToList ();
        }

        /// <summary>
        /// Keeps only current Schläge whose Schlaggrenze() returns a value.
        /// </summary>
        public static List<Schlag> GetCurrentSchlägeWithGrenze() => GetCurrentSchläge().Where(s => s.Schlaggrenze() != null).ToList();

        /// <summary>
        /// Retrieves a sorted list of all Schläge with the given farm and harvest year id
        /// </summary>
        public static List<Schlag> GetSchläge(string betriebsId, short erntejahr)
        {
            // Filters by farm, then by harvest year, then sorts, using extension methods on the
            // Schlaege collection.
            var schläge = ManagementData.Schlaege.GetSchlägeVonBetrieb (betriebsId)
                                        .GetSchlägeMitErntejahr (erntejahr)
                                        .GetSorted ();
            return schläge.ToList ();
        }

        /// <summary>
        /// Retrieves a Schlag with the given id
        /// </summary>
        public static Schlag GetSchlag(string schlagId) => ManagementData.Schlaege.Find(s => s.Id == schlagId);

        /// <summary>
        /// Retrieves a list of all SchlagGruppen sorted by name
        /// </summary>
        public static List<SchlagGruppe> GetSchlagGruppen()
        {
            // A missing group list yields an empty list rather than an exception.
            if (ManagementData.SchlagGruppen == null)
            {
                return new List<SchlagGruppe>();
            }

            return ManagementData.SchlagGruppen.OrderBy(g => g.Name).ToList();
        }

        /// <summary>
        /// Retrieves the distinct harvest years from a specific farm
        /// </summary>
        public static string[] GetErntejahre(Betrieb betrieb)
        {
            // The years are sorted descending as values, turned into strings and reversed, so
            // Distinct keeps the ascending order. For example, years 2022, 2021, 2022 become 2022,
            // 2022, 2021, then "2021", "2022", "2022", then "2021", "2022".
            return ManagementData.Schlaege.Where(s => s.BetriebId == betrieb.Id)
                                          .OrderByDescending(s => s.Erntejahr)
                                          .Select(s => s.Erntejahr)
                                          .Select(s => s.ToString())
                                          .Reverse().Distinct().ToArray();
        }

        /// <summary>
        /// Retrieves a list of all Früchte
        /// </summary>
        public static List<Frucht> GetFrüchte() => ManagementData.Fruechte ?? new List<Frucht>();

        /// <summary>
        /// Retrieves a Frucht with the given id
        /// </summary>
        public static Frucht GetFrucht(string fruchtId) => ManagementData.Fruechte.Find(f => f.Id == fruchtId);

        /// <summary>
        /// Retrieves a Frucht with the given uuid
        /// </summary>
        /// <returns>Frucht</returns>
        /// <param name="uuid">Uuid.</param>
        public static Frucht GetFruchtByUuid(string uuid) => ManagementData.Fruechte.Find(f => f.UUID == uuid);

        /// <summary>
        /// Retrieves the kurzel of the Frucht that is associated with the given Schlag's AktuelleFruechte Id
        /// </summary>
        public static string GetCurrentFrucht(Schlag schlag)
        {
            // Only the first entry of AktuelleFruechte counts. An empty string stands for "no
            // crop" and also for an unknown fruit id.
            var firstAngebauteFrucht = schlag.AktuelleFruechte.FirstOrDefault();
            if (firstAngebauteFrucht == null)
            {
                return "";
            }

            var frucht = GetFrucht(firstAngebauteFrucht.FruchtId);
            if (frucht == null)
            {
                return "";
            }

            // Falls back to Name only when Kuerzel is null. An empty Kuerzel is returned as it is.
            return frucht.Kuerzel ?? frucht.Name;
        }


        /// <summary>
        /// Retrieves the name of the Sorte that is associated with the given Schlag's AktuelleFruechte Id
        /// </summary>
        public static string GetCurrentSorte(Schlag schlag)
        {
            var angebauteFrucht = schlag.AktuelleFruechte.FirstOrDefault();
            if (angebauteFrucht == null)
            {
                return "";
            }

            // Looks up the Sorte from the SorteId of the first current crop. A null Sorten list
            // would throw here.
            var sorte = ManagementData.Sorten.Find(s => s.Id == angebauteFrucht.SorteId);
            if (sorte == null)
            {
                return "";
            }
            return sorte.Name;
        }

        /// <summary>
        /// Retrieves a list of all Sorten
        /// </summary>
        public static List<Sorte> GetSorten() => ManagementData.Sorten;

        /// <summary>
        /// Returns null when the data or Sorten is missing. SingleOrDefault throws if two Sorten
        /// share the id.
        /// </summary>
        public static Sorte GetSorte(string id) => ManagementData?.Sorten?.SingleOrDefault(s => s.Id == id);

        /// <summary>
        /// Unlike GetSorte, duplicate UUIDs do not throw; the first match wins.
        /// </summary>
        public static Sorte GetSorteWithUuid(string uuid) => ManagementData?.Sorten?.FirstOrDefault(s => s.UUID == uuid);

        /// <summary>
        /// Retrieves a list of all Maschinen
        /// </summary>
        public static List<Maschine> GetMaschinen() => ManagementData.Maschinen.OrderBy(s => s.Name).ToList();

        /// <summary>
        /// Retrieves a Maschine with the given id
        /// </summary>
        public static Maschine GetMaschine(string maschineId) => ManagementData.Maschinen.Find(m => m.Id == maschineId);

        /// <summary>
        /// Retrieves a list of all Personen
        /// </summary>
        public static List<Person> GetPeople() => ManagementData.Personen.Where(s => s.IsDocumentationResource).OrderBy(s => s.Name).ToList();

        /// <summary>
        /// Searches only documentation resources, so a person with IsDocumentationResource false is
        /// not found and null is returned.
        /// </summary>
        public static Person GetPerson(string id) => GetPeople().FirstOrDefault(p => p.Id == id);


        /// <summary>
        /// Retrieves all Taetigkeiten from the association tree
        /// </summary>
        public static TaetigkeitNode GetTätigkeitsHierarchy() => ManagementData.TaetigkeitHierarchy;

        /// <summary>
        /// Collects the root's activities and those of its direct sub-nodes, one level deep, and
        /// sorts the result by name. GetTätigkeit, by contrast, recurses through every level.
        /// </summary>
        public static List<Taetigkeit> GetTätigkeitenFlat() => ManagementData.TaetigkeitHierarchy.Taetigkeiten
                                                                             .Concat(ManagementData.TaetigkeitHierarchy.SubNodes.SelectMany(node => node.Taetigkeiten))
                                                                             .OrderBy(t => t.Name)
                                                                             .ToList();

        /// <summary>
        /// Retrieves a Tätigkeit with the given id
        /// </summary>
        public static Taetigkeit GetTätigkeit(string id)
        {
            // Searches the hierarchy first. Next come the planned activities, and last
            // UnknownActivity, so a miss does not return null from this method.
            var taetigkeit = GetTätigkeitFromNode(id, ManagementData.TaetigkeitHierarchy);
            if (taetigkeit != null)
            {
                return taetigkeit;
            }

            // A planned booking from the backend names its planned activity.
            taetigkeit = FenriNiaPlanbuchungsUpdater.GetGeplanteTaetigkeiten().Find(t => t.Id == id);
            return taetigkeit ?? TaskManagement.UnknownActivity;
        }

        /// <summary>
        /// Depth-first search in which a node's own activities are checked before its sub-nodes, in
        /// list order. The first hit wins and null means not found.
        /// </summary>
        private static Taetigkeit GetTätigkeitFromNode(string id, TaetigkeitNode node)
        {
            var taetigkeit = node.Taetigkeiten.Find(tätigkeit => tätigkeit.Id == id);
            if (taetigkeit != null)
            {
                return taetigkeit;
            }

            foreach (TaetigkeitNode subNode in node.SubNodes)
            {
                taetigkeit = GetTätigkeitFromNode(id, subNode);
                if (taetigkeit != null)
                {
                    return taetigkeit;
                }
            }

            return null;
        }

        /// <summary>
        /// Lazy iterator, so the root node is resolved only when enumeration starts. An explicit
        /// node takes precedence over data, and data is passed down so the recursion stays in the
        /// same data set.
        /// </summary>
        public static IEnumerable<Mittel> GetMittel(ManagementData data = null, MittelNode node = null)
        {
            if (node == null)
            {
                if (data != null)
                {
                    node = data.MittelHierarchy;
                }
                else
                {
                    node = ManagementData.MittelHierarchy;
                }
            }

            // Pre-order: a node's own Mittel are yielded before those of any sub-node.
            foreach (var m in node.Mittel)
            {
                yield return m;
            }
            foreach (var n in node.SubNodes)
            {
                foreach (var m in GetMittel(data, n))
                {
                    yield return m;
                }
            }
        }


        /// <summary>
        /// Retrieves a list of all Einheiten
        /// </summary>
        public static List<Einheit> GetEinheiten()
        {
            // A non-empty unit list is returned as is, as the same list instance. Otherwise units
            // are derived from the Mittel tree and the Sorten.
            if (ManagementData.Einheiten.Count != 0)
            {
                return ManagementData.Einheiten;
            }

            // Get unit from Mittel and Sorten
            var mittelEinheiten = GetMittel().Where(m => m.Einheit != null).Select(m => m.Einheit);
            var sortenEinheiten = GetSorten().Where(s => s.EinheitSaatgut != null).Select(s => s.EinheitSaatgut);
            // DistinctBy keeps the first unit per Id, so a unit from a Mittel wins over a Sorte
            // unit with the same Id.
            return mittelEinheiten.Concat(sortenEinheiten).DistinctBy(e => e.Id).ToList();
        }

        /// <summary>
        /// Retrieves an Einheit with the given id
        /// </summary>
        public static Einheit GetEinheit(string id) => GetEinheiten().FirstOrDefault(e => e.Id == id);

        /// <summary>
        /// Retrieves all Mittel from the association tree
        /// </summary>
        public static MittelNode GetMittelHierarchy() => ManagementData.MittelHierarchy;

        /// <summary>
        /// Delegates to the predicate search, comparing by Id.
        /// </summary>
        public static Mittel GetMittel(string mittelId, List<MittelNode> nodes = null)
        {
            return GetMittelByPredicate(m => m.Id == mittelId, nodes);
        }

        /// <summary>
        /// Without explicit nodes, the root's own Mittel are searched first, then its sub-nodes.
        /// Within each node, its own Mittel take precedence over its descendants.
        /// </summary>
        public static Mittel GetMittelByPredicate(Predicate<Mittel> predicate, List<MittelNode> nodes = null, ManagementData data = null)
        {
            Mittel m = null;
            if (nodes == null)
            {
                if (data == null)
                {
                    data = ManagementData;
                }
                m = data.MittelHierarchy.Mittel.Find(predicate);
                if (m != null)
                {
                    return m;
                }

                nodes = data.MittelHierarchy.SubNodes;
            }


            foreach (var node in nodes)
            {
                m = node.Mittel.Find(predicate);

                // Descends only when the node has no direct match. The null check lets leaf nodes
                // have no SubNodes list.
                if (m == null && node.SubNodes != null)
                {
                    // Data is not passed on, which is fine because nodes is set for every
                    // recursive call.
                    m = GetMittelByPredicate(predicate, node.SubNodes);
                }

                if (m != null)
                {
                    return m;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks the whole tree through the GetMittel iterator and returns every Mittel with
        /// exactly this name.
        /// </summary>
        public static List<Mittel> GetMittelByName(string mittelName) => GetMittel().Where(m => m.Name == mittelName).ToList();

        /// <summary>
        /// Walks the whole tree in pre-order; the first Mittel with this UUID wins.
        /// </summary>
        public static Mittel GetMittelByUuid(string uuid) => GetMittel().FirstOrDefault(m => m.UUID == uuid);


        /// <summary>
        /// The checked cast throws OverflowException for a value outside the short range, such as
        /// 40000, instead of wrapping around.
        /// </summary>
        public static short GetCurrentErntejahr() => checked((short)ManagementData.AktuellesErntejahr);

        /// <summary>
        /// Copies the database identity and current harvest year from the loaded data into the
        /// documentation.
        /// </summary>
        public static void SetDatabasePropertiesInDokumentation(PflanzenbauDokumentation doku)
        {
            doku.DatabaseGUID = ManagementData.DatabaseGUID;
            doku.DatenbestandName = ManagementData.DatenbestandName;
            doku.AktuellesErntejahr = ManagementData.AktuellesErntejahr;
        }

        /// <summary>
        /// The cache comes from ManagementDataStash. Each record is added to the cache before it is
        /// added to the in-memory collection.
        /// </summary>
        public static void Insert<T>(T stammdatum, bool notify = true) where T : Stammdatum
        {
            var stammdatenCache = ManagementDataStash.NewStammdatenCache as NewPflanzenbauStammdatenCache;
            // Extensions are notified before the type check, so they run even for a type that is
            // then rejected.
            Extensions.ForEach(e => e.OnInsert (ManagementData));

            if (stammdatum is Maschine)
            {
                stammdatenCache.Add(stammdatum as Maschine);
                ManagementData.Maschinen.Add(stammdatum as Maschine);
            }
            else if (stammdatum is Schlag)
            {
                stammdatenCache.Add(stammdatum as Schlag);
                ManagementData.Schlaege.Add(stammdatum as Schlag);
            }
            else if (stammdatum is Mittel)
            {
                stammdatenCache.Add(stammdatum as Mittel);
                // A Mittel goes into the hierarchy node whose IdTx equals its MittelGruppeIdTx,
                // not into a flat list.
                GetMittelNodeByIdTx (ManagementData, (stammdatum as Mittel).MittelGruppeIdTx).Mittel.Add(stammdatum as Mittel);
            }
            else if (stammdatum is Sorte)
            {
                stammdatenCache.Add(stammdatum as Sorte);
                ManagementData.Sorten.Add(stammdatum as Sorte);
            }
            else if (stammdatum is Person)
            {
                stammdatenCache.Add(stammdatum as Person);
                ManagementData.Personen.Add(stammdatum as Person);
            }
            else if (stammdatum is Taetigkeit)
            {
                stammdatenCache.Add(stammdatum as Taetigkeit);
                // New activities are attached to the root of the activity hierarchy.
                ManagementData.TaetigkeitHierarchy.Taetigkeiten.Add(stammdatum as Taetigkeit);
            }
            else if (stammdatum is Frucht)
            {
                stammdatenCache.Add(stammdatum as Frucht);
                ManagementData.Fruechte.Add(stammdatum as Frucht);
            }
            else if (stammdatum is Betrieb)
            {
                stammdatenCache.Add(stammdatum as Betrieb);
                ManagementData.Betriebe.Add(stammdatum as Betrieb);
            }
            else
            {
                // Only the types listed above are supported. Any other Stammdatum throws after the
                // extensions have already run.
                throw new Exception(stammdatum.GetType() + " is not supported");
            }

            // With notify false, both the callback and UpdateBuchungen are skipped, and only the
            // collections change.
            if(notify)
            {
                OnNewStammdatumAdded(stammdatum);
                stammdatenCache.UpdateBuchungen();
            }
        }

        /// <summary>
        /// Defaults to a no-op, so Insert can invoke it without a subscriber. Assigning the field
        /// replaces the previous handler.
        /// </summary>
        public static Action<Stammdatum> OnNewStammdatumAdded = (a) => { };

        public static MittelNode GetMittelNodeByIdTx (string idTx) => GetMittelNodeByIdTx (ManagementData, idTx);
        
        /// <summary>
        /// Depth-first search by IdTx, with the starting node checked before its children. Returns
        /// null when no node matches.
        /// </summary>
        public static MittelNode GetMittelNodeByIdTx (ManagementData data, string idTx, MittelNode ebene = null)
        {
            if (ebene == null) ebene = data.MittelHierarchy;
            if (ebene.IdTx == idTx) return ebene;
            foreach (var childEbene in ebene.SubNodes)
            {
                var match = GetMittelNodeByIdTx (data, idTx, childEbene);
                if (match != null) return match;
            }

            return null;
        }

        /// <summary>
        /// Returns the IdTx of the top-level sub-node whose subtree contains the Mittel's group.
        /// For example, a group nested two levels under node A yields A's IdTx. The root itself is
        /// never returned.
        /// </summary>
        public static string GetMittelMainType(Mittel mittel)
        {
            var mittelNode = GetMittelHierarchy();
            foreach (var node in mittelNode.SubNodes)
            {
                if (GetMittelNodeByPredicate (n => n.IdTx == mittel.MittelGruppeIdTx, new List<MittelNode> { node }) != null)
                {
                    return node.IdTx;
                }
            }

            return null;
        }

        /// <summary>
        /// When nodes is null, the root is tested first and the search then starts at its
        /// sub-nodes. Every node's SubNodes must be non-null, since they are recursed into without
        /// a check.
        /// </summary>
        public static MittelNode GetMittelNodeByPredicate(Predicate<MittelNode> predicate, List<MittelNode> nodes = null, ManagementData data = null)
        {
            if (data == null)
            {
                data = ManagementData;
            }

            MittelNode node = null;
            if (nodes == null)
            {
                if (predicate(data.MittelHierarchy))
                {
                    return data.MittelHierarchy;
                }
                nodes = data.MittelHierarchy.SubNodes;
            }

            // The whole sibling list is tested before any subtree is entered, so a matching
            // sibling beats a match deeper under an earlier sibling.
            node = nodes.Find(predicate);
            if (node != null)
            {
                return node;
            }

            // Repeats the predicate on each sibling, then descends into that sibling's subtree.
            // The first match found in this order is returned.
            foreach (var n in nodes)
            {
                if (predicate(n))
                {
                    return n;
                }
                node = GetMittelNodeByPredicate(predicate, n.SubNodes, data);
                if (node != null)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the first node, in the search order above, whose own Mittel list holds a Mittel
        /// with the same Id.
        /// </summary>
        public static MittelNode GetMittelNodeFromMittel(Mittel mittel) => GetMittelNodeByPredicate(node => node.Mittel.Select(m => m.Id).Contains(mittel.Id));


    }
}

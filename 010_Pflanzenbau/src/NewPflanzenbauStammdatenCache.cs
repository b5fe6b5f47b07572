/*
 * Keeps locally created master data as pending JSON lists, one storage key per type, until
 * received management data contains them. The types are Maschine, Schlag, Mittel, Sorte, Betrieb,
 * Person, Taetigkeit and Frucht. Apply merges these pending entries into received data: entries
 * missing by UUID are added, while entries already present are dropped from storage and their UUID
 * is recorded against the received Id. RewriteIds then uses that mapping to replace UUID
 * references in open documentations and in unpublished finished ones, so Apply has to run first
 * for any rewrite to happen. Add queues a new entry for publishing and stores it as pending, and
 * the OnResetKopplung event deletes every pending list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using ManagementBase;
using ManagementBase.Data;
using ManagementBase.Sqlite;
using Betrieb = Pflanzenbau.Data.Betrieb;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
  public class NewPflanzenbauStammdatenCache : NewStammdatenCache
  {

    /// <summary>
    /// All pending lists live in this one storage group, and each type's list sits under the key
    /// returned by NewStammdatenStorageKeys.GetKeyFor.
    /// </summary>
    private readonly SimpleStorage storage = SimpleStorage.EditGroup(NewStammdatenStorageKeys.NewStammdaten);
    /// <summary>
    /// Maps the UUID of a locally created entry to the Id it carries in received data. Apply and
    /// ApplyMittel fill it, and the Update...References methods read it. Nothing in this class
    /// removes entries, not even Clear, so mappings persist across calls.
    /// </summary>
    private Dictionary<string, string> uuidToIdMapping = new Dictionary<string, string>();

    public NewPflanzenbauStammdatenCache()
    {
      MessageBus.OnResetKopplung += Clear;
    }

    /// <summary>
    /// Runs the base merge first, then merges under a lock on the data object. Mittel are merged
    /// first into the hierarchy. The Mittel validation runs last, so pending Mittel that were just
    /// added without a Name are pruned too.
    /// </summary>
    public override void Apply(ManagementDataBase data)
    {
      base.Apply(data);
      // Null data is accepted after the base call, and nothing is merged then.
      if (data == null) return;
      lock (data)
      {
        ManagementData pflanzenbauData = data as ManagementData;
        ApplyMittel(pflanzenbauData);
        Apply(pflanzenbauData.Schlaege);
        Apply(pflanzenbauData.Maschinen);
        Apply(pflanzenbauData.Sorten);
        Apply(pflanzenbauData.Betriebe);
        Apply(pflanzenbauData.Personen);
        Apply(pflanzenbauData.Fruechte);
        // Taetigkeiten sit inside the hierarchy object, which must be non-null at this point.
        Apply(pflanzenbauData.TaetigkeitHierarchy.Taetigkeiten);
        ValidateMittel(pflanzenbauData);
      }
    }

    private void ValidateMittel(ManagementData data)
    {
      if (data.MittelHierarchy == null) return;
      ValidateMittelNode(data.MittelHierarchy);
    }

    /// <summary>
    /// Walks the hierarchy depth-first and removes every Mittel whose Name is null. Matches are
    /// collected before removal because a list cannot be changed while foreach enumerates it.
    /// SubNodes must be non-null on every node.
    /// </summary>
    private void ValidateMittelNode(MittelNode node)
    {
      if (node.Mittel != null)
      {
        var toRemove = new List<Mittel>();
        foreach (var mittel in node.Mittel)
        {
          if (mittel.Name == null)
            toRemove.Add(mittel);
        }
        toRemove.ForEach(m => node.Mittel.Remove(m));
      }
      foreach (var subNode in node.SubNodes)
        ValidateMittelNode(subNode);
    }

    /// <summary>
    /// For each open documentation, drops references whose target can no longer be found. Schlag
    /// references are checked against the new data's Schlaege list; the other kinds go through
    /// DataRetriever lookups. Each loop iterates a ToList copy, so removing from the live list is
    /// allowed.
    /// </summary>
    public override void DeleteNotExistingRessources(ManagementDataBase data)
    {
      if (data == null) return;
      ManagementData newData = data as ManagementData;
      foreach (var item in SharedManagementApp.Instance.OpenDocumentations.ToList())
      {
        PflanzenbauDokumentation doc = item.BaseData as PflanzenbauDokumentation;
        List<SchlagReference> schlagrefs = doc.Schlaege;
        var maschinenrefs = doc.Maschinen;
        var mittelrefs = doc.Mittel;
        var personenrefs = doc.Personen;

        foreach (SchlagReference schlagref in schlagrefs.ToList())
          if (newData.Schlaege.Find(s => s.Id == schlagref.SchlagId) == null)
            schlagrefs.Remove(schlagref);

        foreach (MittelReference mittelref in mittelrefs.ToList())
          if (DataRetriever.GetMittelByPredicate(m => m.Id == mittelref.MittelId) == null)
            mittelrefs.Remove(mittelref);

        foreach (MaschineReference maschinenref in maschinenrefs.ToList())
          if (DataRetriever.GetMaschine(maschinenref.MaschineId) == null)
            maschinenrefs.Remove(maschinenref);

        foreach (var personenref in personenrefs.ToList())
          if (DataRetriever.GetPerson(personenref.PersonId) == null)
            personenrefs.Remove(personenref);
      }
    }

    /// <summary>
    /// Open documentations are saved back only when a reference changed. Unpublished finished
    /// documentations keep their data as JSON in Content, so they are deserialized, rewritten for
    /// Sorte and Mittel only, and stored again only when something changed. Published ones are left
    /// untouched.
    /// </summary>
    public override void RewriteIds()
    {
      base.RewriteIds();

      foreach (var item in SharedManagementApp.Instance.OpenDocumentations.ToList())
      {
        if (UpdateOpenDocumentation(item))
          SharedManagementApp.Instance.OpenDocumentations.Put(item);
      }

      // Without a finished-documentation store, only open documentations are rewritten.
      if (FinishedDocumentations.Instance == null) return;
      foreach (var item in FinishedDocumentations.Instance.OfType<PflanzenbauPublishableForm>().Where(d => !d.IsPublished).ToList())
      {
        PflanzenbauDokumentation doc = JsonConvert.DeserializeObject<PflanzenbauDokumentation>(item.Content);
        bool changed = UpdateSeedInFinishedDoc(item, doc);
        // Uses |= rather than || so the Mittel update still runs when the Sorte update already
        // changed something.
        changed |= UpdateSuppliesInFinishedDoc(item, doc);
        if (changed)
        {
          item.Content = JsonConvert.SerializeObject(doc);
          FinishedDocumentations.Instance.Update(item);
        }
      }
    }

    /// <summary>
    /// ConvertedContent holds the Id as plain text besides the structured reference. The old Sorte
    /// Id is therefore captured before the rewrite and replaced textually afterwards. For example,
    /// UUID "u1" mapped to "42" turns every "u1" in ConvertedContent into "42".
    /// </summary>
    private bool UpdateSeedInFinishedDoc(PflanzenbauPublishableForm publishableForm, PflanzenbauDokumentation doc)
    {
      string oldSortId = doc.AussaatSorte?.SorteId;
      bool changed = UpdateSortenReferences(doc);
      if (changed)
      {
        // Safe to dereference because changed implies AussaatSorte is non-null;
        // UpdateSortenReferences returns false for a null reference.
        string newSortId = doc.AussaatSorte.SorteId;
        publishableForm.ConvertedContent = publishableForm.ConvertedContent?.Replace(oldSortId, newSortId);
      }
      return changed;
    }

    private bool UpdateSuppliesInFinishedDoc(PflanzenbauPublishableForm publishableForm, PflanzenbauDokumentation doc)
    {
      // Deep copy through a JSON round trip, because UpdateMittelReferences changes the
      // MittelReference objects in place. A plain list copy would share those objects and lose the
      // old Ids.
      var oldSupplyRefs = JsonConvert.DeserializeObject<List<MittelReference>>(JsonConvert.SerializeObject(doc.Mittel));
      bool changed = UpdateMittelReferences(doc);
      if (changed)
      {
        var supplyRefs = doc.Mittel;
        // Old and new lists line up by index because the rewrite only changes Ids and never adds
        // or removes entries. Only Ids that actually differ are replaced in the text.
        for (int i = 0; i < supplyRefs.Count; i++)
        {
          string oldId = oldSupplyRefs[i].MittelId;
          string newId = supplyRefs[i].MittelId;
          if (newId != oldId)
            publishableForm.ConvertedContent = publishableForm.ConvertedContent?.Replace(oldId, newId);
        }
      }
      return changed;
    }

    /// <summary>
    /// Writes every open documentation back, lets each one refresh itself, then updates the first
    /// DokumentationsForm in the screen history, if there is one. The cast in the loop assumes
    /// every open documentation is a PflanzenbauOffeneBuchung.
    /// </summary>
    public override void UpdateBuchungen()
    {
      List<BuchungsState> offeneBuchungen = SharedManagementApp.Instance.OpenDocumentations.ToList();
      SavePossiblyUnsavedDocs(offeneBuchungen);
      foreach (BuchungsState item in offeneBuchungen)
        (item as PflanzenbauOffeneBuchung).UpdateIfNeeded();
      UpdateUnsavedDokumentation();
    }

    private static void SavePossiblyUnsavedDocs(List<BuchungsState> offeneBuchungen)
    {
      foreach (var item in offeneBuchungen)
        SharedManagementApp.Instance.OpenDocumentations.Put(item);
    }

    private void UpdateUnsavedDokumentation()
    {
      DokumentationsForm form = BrabeTia.SharedApp.Screen.History?.OfType<DokumentationsForm>().FirstOrDefault();
      if (form != null)
        form.Update(); // e.g. mittel hierarchy can have changed
    }

    /// <summary>
    /// Iterates the pending list backwards by index and re-reads storage on each step, because
    /// DeleteStammdatumFromStorage rewrites that list. Going backwards keeps lower indices valid
    /// after a removal. Example: pending [A, B], with only B already received. At i=1, B.UUID→B.Id
    /// is recorded and B is removed from storage. At i=0, storage reads [A], and A is appended to
    /// the received list. A stays pending, so it is offered again on the next Apply.
    /// </summary>
    private void Apply<T>(List<T> stammdaten) where T : Stammdatum
    {
      int count = GetNewStammdaten<T>().Count;
      for (int i = count - 1; i >= 0; i--)
      {
        T currentStammdatum = GetNewStammdaten<T>().ElementAt(i);
        T stammdatum = stammdaten.Find(s => s.UUID == currentStammdatum.UUID);
        if (stammdatum == null)
        {
          stammdaten.Add(currentStammdatum);
        }
        else
        {
          // The Id comes from the received entry, not the pending one, and the first mapping for a
          // UUID wins.
          if (!uuidToIdMapping.ContainsKey(stammdatum.UUID))
            uuidToIdMapping.Add(stammdatum.UUID, stammdatum.Id);
          DeleteStammdatumFromStorage(currentStammdatum);
        }
      }
    }

    /// <summary>
    /// Same backward scheme as Apply&lt;T&gt;, but Mittel live in a tree. The lookup searches the
    /// received data by UUID, and a missing Mittel goes into the node matching its
    /// MittelGruppeIdTx. If no node matches, the Mittel is neither added nor removed from storage.
    /// </summary>
    private void ApplyMittel(ManagementData pflanzenbauData)
    {
      int count = GetNewStammdaten<Mittel>().Count;
      for (int i = count - 1; i >= 0; i--)
      {
        Mittel currentMittel = GetNewStammdaten<Mittel>().ElementAt(i);
        Mittel stammdatum = DataRetriever.GetMittelByPredicate(m => m.UUID == currentMittel.UUID, null, pflanzenbauData);
        if (stammdatum == null)
        {
          MittelNode node = DataRetriever.GetMittelNodeByIdTx(pflanzenbauData, currentMittel.MittelGruppeIdTx, pflanzenbauData.MittelHierarchy);
          if (node != null)
            node.Mittel.Add(currentMittel);
        }
        else
        {
          if (!uuidToIdMapping.ContainsKey(stammdatum.UUID))
            uuidToIdMapping.Add(stammdatum.UUID, stammdatum.Id);
          DeleteStammdatumFromStorage(currentMittel);
        }
      }
    }
    /// <summary>
    /// Runs every reference rewrite; |= ensures no rewrite is skipped once an earlier one has
    /// changed something. The caller must save the documentation when this returns true.
    /// </summary>
    public bool UpdateOpenDocumentation(BuchungsState pflanzenbauOffeneBuchung)
    {
      PflanzenbauDokumentation doc = (pflanzenbauOffeneBuchung as PflanzenbauOffeneBuchung).Data;

      bool changed = false;
      changed |= UpdateSchlagReferences(doc);
      changed |= UpdateMittelReferences(doc);
      changed |= UpdateMaschinenReferences(doc);
      changed |= UpdateSortenReferences(doc);
      changed |= UpdateBetriebeReferences(doc);
      changed |= UpdatePersonenReferences(doc);
      changed |= UpdateTaetigkeitenReferences(doc);

      if (changed)
        Report.BusinessLogic(this, "Documentation '" + doc.PlanungsGUID + "' has been modified by stammdaten update");

      return changed;
    }

    /// <summary>
    /// Each Update...References method uses the current reference Id as a key into uuidToIdMapping.
    /// A hit means the reference still points at a pending local entry, so it is replaced with the
    /// received Id. Ids that are not keys, including ones already rewritten, stay unchanged.
    /// </summary>
    private bool UpdateSchlagReferences(PflanzenbauDokumentation doc)
    {
      bool changed = false;
      var schlagrefs = doc.Schlaege;
      foreach (SchlagReference schlagref in schlagrefs)
      {
        string newId;
        uuidToIdMapping.TryGetValue(schlagref.SchlagId, out newId);
        if (newId != null)
        {
          schlagref.SchlagId = newId;
          changed = true;
        }
      }
      return changed;
    }

    private bool UpdateMaschinenReferences(PflanzenbauDokumentation doc)
    {
      bool changed = false;
      var maschinenrefs = doc.Maschinen;
      foreach (MaschineReference maschinenref in maschinenrefs)
      {
        string newId;
        uuidToIdMapping.TryGetValue(maschinenref.MaschineId, out newId);
        if (newId != null)
        {
          maschinenref.MaschineId = newId;
          changed = true;
        }
      }
      return changed;
    }

    private bool UpdateTaetigkeitenReferences(PflanzenbauDokumentation doc)
    {
      string taetigId = doc.TaetigkeitId;
      // Checked first because Dictionary.TryGetValue throws on a null key.
      if (taetigId == null)
        return false;
      string newId;
      uuidToIdMapping.TryGetValue(taetigId, out newId);
      if (newId != null)
      {
        doc.TaetigkeitId = newId;
        return true;
      }
      return false;
    }

    private bool UpdatePersonenReferences(PflanzenbauDokumentation doc)
    {
      bool changed = false;
      var personenrefs = doc.Personen;
      foreach (PersonReference personenref in personenrefs)
      {
        string newId;
        uuidToIdMapping.TryGetValue(personenref.PersonId, out newId);
        if (newId != null)
        {
          personenref.PersonId = newId;
          changed = true;
        }
      }
      return changed;
    }

    private bool UpdateBetriebeReferences(PflanzenbauDokumentation doc)
    {
      string betriebsId = doc.BetriebsId;
      // Same null guard as for TaetigkeitId.
      if (betriebsId == null)
        return false;
      bool hasChanged = false;
      string newId;
      uuidToIdMapping.TryGetValue(betriebsId, out newId);
      if (newId != null)
      {
        doc.BetriebsId = newId;
        hasChanged = true;
      }
      return hasChanged;
    }

    private bool UpdateSortenReferences(PflanzenbauDokumentation doc)
    {
      AussaatSorteReference sortref = doc.AussaatSorte;
      if (sortref == null)
        return false;
      string newId;
      uuidToIdMapping.TryGetValue(sortref.SorteId, out newId);
      if (newId != null)
      {
        sortref.SorteId = newId;
        return true;
      }
      return false;
    }

    private bool UpdateMittelReferences(PflanzenbauDokumentation doc)
    {
      bool changed = false;
      var mittelrefs = doc.Mittel;
      foreach (MittelReference mittelref in mittelrefs)
      {
        string newId;
        uuidToIdMapping.TryGetValue(mittelref.MittelId, out newId);
        if (newId != null)
        {
          mittelref.MittelId = newId;
          changed = true;
        }
      }
      return changed;
    }

    /// <summary>
    /// Registers a locally created entry. It is queued for publishing when a queue exists, and it
    /// is always appended to the pending list in storage so a later Apply can merge it.
    /// </summary>
    public void Add<T>(T stammdatum) where T : Stammdatum
    {
      AddStammdatumToQueue(stammdatum);
      AddStammdatumToStorage(stammdatum);
    }

    private void AddStammdatumToQueue<T>(T stammdatum) where T : Stammdatum
    {
      if (SharedPflanzenbauApp.StammdatenQueue != null)
      {
        // Wraps the entry together with the current data set's DatabaseGUID and DatenbestandName.
        PublishableStammdatum publishableStammdatum = new PublishableStammdatum(CreateNeuesStammdatum(stammdatum));
        SharedPflanzenbauApp.StammdatenQueue.Add(publishableStammdatum);
      }
    }

    private void AddStammdatumToStorage<T>(T stammdatum) where T : Stammdatum
    {
      // Read-modify-write: the whole list is loaded, extended, and written back as JSON.
      List<T> stammdaten = GetNewStammdaten<T>();
      stammdaten.Add(stammdatum);

      string jsonString = JsonConvert.SerializeObject(stammdaten);
      storage.Put(NewStammdatenStorageKeys.GetKeyFor<T>(), jsonString);
    }

    /// <summary>
    /// Removes the stored entry with the same UUID; the per-type branches exist because T is only
    /// constrained to class. If nothing matches, Remove(null) removes nothing, yet the list is
    /// still rewritten and the removal reported. Any type other than the eight listed throws.
    /// </summary>
    private void DeleteStammdatumFromStorage<T>(T stammdatum) where T : class
    {
      List<T> stammdaten = GetNewStammdaten<T>();
      if (stammdatum is Maschine)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Maschine).UUID == (stammdatum as Maschine).UUID));
      }
      else if (stammdatum is Schlag)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Schlag).UUID == (stammdatum as Schlag).UUID));
      }
      else if (stammdatum is Mittel)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Mittel).UUID == (stammdatum as Mittel).UUID));
      }
      else if (stammdatum is Sorte)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Sorte).UUID == (stammdatum as Sorte).UUID));
      }
      else if (stammdatum is Betrieb)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Betrieb).UUID == (stammdatum as Betrieb).UUID));
      }
      else if (stammdatum is Person)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Person).UUID == (stammdatum as Person).UUID));
      }
      else if (stammdatum is Taetigkeit)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => ((s as Taetigkeit).UUID == (stammdatum as Taetigkeit).UUID)));
      }
      else if (stammdatum is Frucht)
      {
        _ = stammdaten.Remove(stammdaten.Find(s => (s as Frucht).UUID == (stammdatum as Frucht).UUID));
      }
      else
      {
        throw new Exception("Type not supported yet! Cannot add Stammdatum");
      }

      string json = JsonConvert.SerializeObject(stammdaten);
      storage.Put(NewStammdatenStorageKeys.GetKeyFor<T>(), json);
      Report.BusinessLogic(this, "removed " + NewStammdatenStorageKeys.GetKeyFor<T>());
    }

    /// <summary>
    /// Returns a fresh list on every call, or an empty one when the key is missing. Null entries in
    /// the stored JSON are dropped.
    /// </summary>
    private List<T> GetNewStammdaten<T>() where T : class
    {
      string newStammdatenStorage = storage.Get<string>(NewStammdatenStorageKeys.GetKeyFor<T>(), null);
      if (newStammdatenStorage == null)
        return new List<T>();
      List<T> allNewStammdaten = JsonConvert.DeserializeObject<List<T>>(newStammdatenStorage);
      return allNewStammdaten.Where(s => s != null).ToList();
    }

    /// <summary>
    /// Deletes the pending list of each of the eight types and also empties the persisted
    /// Taetigkeit preselection list.
    /// </summary>
    private void Clear()
    {
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Maschine>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Schlag>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Mittel>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Sorte>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Betrieb>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Person>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Taetigkeit>());
      storage.DeleteAsync(NewStammdatenStorageKeys.GetKeyFor<Frucht>());

      new JsonPersistingList<TaetigkeitenVorauswahl>("VorauswahlTaetigkeitsIds", null, null).Clear();
    }

    /// <summary>
    /// Sets exactly the one typed property that matches the runtime type. Unsupported types throw,
    /// as in GetKeyFor.
    /// </summary>
    private NeuesStammdatum CreateNeuesStammdatum(object stammdatum)
    {
      NeuesStammdatum neuesStammdatum = new NeuesStammdatum()
      {
        DatabaseGUID = DataRetriever.ManagementData.DatabaseGUID,
        DatenbestandName = DataRetriever.ManagementData.DatenbestandName,
      };
      if (stammdatum is Maschine)
      {
        neuesStammdatum.Maschine = stammdatum as Maschine;
      }
      else if (stammdatum is Schlag)
      {
        neuesStammdatum.Schlag = stammdatum as Schlag;
      }
      else if (stammdatum is Mittel)
      {
        neuesStammdatum.Mittel = stammdatum as Mittel;
      }
      else if (stammdatum is Sorte)
      {
        neuesStammdatum.Sorte = stammdatum as Sorte;
      }
      else if (stammdatum is Betrieb)
      {
        neuesStammdatum.Betrieb = stammdatum as Betrieb;
      }
      else if (stammdatum is Person)
      {
        neuesStammdatum.Person = stammdatum as Person;
      }
      else if (stammdatum is Taetigkeit)
      {
        neuesStammdatum.Taetigkeit = stammdatum as Taetigkeit;
      }
      else if (stammdatum is Frucht)
      {
        neuesStammdatum.Frucht = stammdatum as Frucht;
      }
      else
      {
        throw new Exception("Type not supported yet! Cannot add Stammdatum");
      }
      return neuesStammdatum;
    }

    /// <summary>
    /// Maps each supported type to its key inside the NewStammdaten group. A type without a key
    /// throws. Supporting a new type therefore also needs matching branches in
    /// DeleteStammdatumFromStorage, CreateNeuesStammdatum and Clear.
    /// </summary>
    protected static class NewStammdatenStorageKeys
    {
      public static readonly string NewStammdaten = "new_stammdaten";
      private static readonly string Schlaege = "schlaege";
      private static readonly string Mittel = "mittel";
      private static readonly string Maschinen = "maschinen";
      private static readonly string Frucht = "frucht";
      private static readonly string Sorte = "sorte";
      private static readonly string Betriebe = "betriebe";
      private static readonly string Personen = "personen";
      private static readonly string Tätigkeiten = "taetigkeiten";
      public static string GetKeyFor<T>()
      {
        if (typeof(T) == typeof(Maschine))
        {
          return Maschinen;
        }
        else if (typeof(T) == typeof(Schlag))
        {
          return Schlaege;
        }
        else if (typeof(T) == typeof(Mittel))
        {
          return Mittel;
        }
        else if (typeof(T) == typeof(Sorte))
        {
          return Sorte;
        }
        else if (typeof(T) == typeof(Betrieb))
        {
          return Betriebe;
        }
        else if (typeof(T) == typeof(Person))
        {
          return Personen;
        }
        else if (typeof(T) == typeof(Taetigkeit))
        {
          return Tätigkeiten;
        }
        else if (typeof(T) == typeof(Frucht))
        {
          return Frucht;
        }
        throw new Exception("Type not supported yet! No storage key for Stammdatentyp available");
      }
    }
  }
}

/*
 * Holds one data set's master data on top of ManagementDataBase. The constructor and the
 * OnDeserialized hook both create missing collections, so most lists can be iterated without null
 * checks. IsEmpty decides whether any master data is present and ignores TaetigkeitHierarchy.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using ManagementBase.Data;

namespace Pflanzenbau.Data
{
  public class ManagementData : ManagementDataBase
  {
    public string DatabaseGUID;
    public string DatenbestandName;
    public int AktuellesErntejahr;
    // Stammdaten
    public List<Betrieb> Betriebe;
    public List<Person> Personen;
    public List<Schlag> Schlaege;
    public List<SchlagGruppe> SchlagGruppen;
    public List<Frucht> Fruechte;
    public List<Sorte> Sorten;
    public List<Einheit> Einheiten;
    public MittelNode MittelHierarchy;
    public List<Maschine> Maschinen;
    public TaetigkeitNode TaetigkeitHierarchy;
    public MetaInformation MetaInformation;

    public ManagementData()
    {
      EnsureListsNotNull();
    }

    /// <summary>
    /// Note: This a manual version and might need to be updated regularly
    /// </summary>
    public bool IsEmpty()
    {
      // EnsureListsNotNull always creates a MittelHierarchy, so an empty root counts as none.
      // Einheiten and SchlagGruppen are not considered.
      return
          (Betriebe == null || Betriebe.Count == 0) &&
          (Personen == null || Personen.Count == 0) &&
          (Schlaege == null || Schlaege.Count == 0) &&
          (Fruechte == null || Fruechte.Count == 0) &&
          (Sorten == null || Sorten.Count == 0) &&
          (MittelHierarchy == null || MittelHierarchy.SubNodes.Count == 0 && MittelHierarchy.Mittel.Count == 0) &&
          (Maschinen == null || Maschinen.Count == 0);
    }

    /// <summary>
    /// Json.NET calls this after filling the object. A JSON null for a collection replaces the list
    /// the constructor made, so the missing ones are rebuilt here.
    /// </summary>
    [OnDeserialized]
    void OnDeserialized(StreamingContext context)
    {
      EnsureListsNotNull();
    }

    /// <summary>
    /// Covers Betriebe, Personen, Schlaege, Fruechte, Sorten, Einheiten, Maschinen and both
    /// hierarchies. SchlagGruppen and MetaInformation can stay null.
    /// </summary>
    void EnsureListsNotNull()
    {
      if (Betriebe == null) Betriebe = new List<Betrieb>();
      if (Personen == null) Personen = new List<Person>();
      if (Schlaege == null) Schlaege = new List<Schlag>();
      if (Fruechte == null) Fruechte = new List<Frucht>();
      if (Sorten == null) Sorten = new List<Sorte>();
      if (Einheiten == null) Einheiten = new List<Einheit>();
      // A fresh MittelNode has empty SubNodes and Mittel, which IsEmpty treats the same as having
      // no hierarchy.
      if (MittelHierarchy == null) MittelHierarchy = new MittelNode();
      if (Maschinen == null) Maschinen = new List<Maschine>();
      if (TaetigkeitHierarchy == null) TaetigkeitHierarchy = new TaetigkeitNode();

    }
  }
}

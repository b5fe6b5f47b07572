/*
 * Shows the boundary polygons of the current fields on the map, each labelled with its number or
 * name according to the sort setting. A map tap moves the map to that point and then opens either
 * the form for the field whose polygon contains it, or a list of fields sorted by distance: near
 * ones under 1000 and up to six farther ones under 5000. List entries open the same field form
 * when tapped. That form depends on the map destination setting: a documentation selection, or the
 * field's Kartei card for the current harvest year.
 */
using System;
using System.Linq;
using ManagementBase;
using BrabeTia;
using BrabeTia.Map;
using BrabeTia.Geo;
using BrabeTia.InputForm;
using System.Collections.Generic;
using Pflanzenbau.Data;

namespace Pflanzenbau {
  #region class SchlaggrenzenPlugin
  /// <summary>
  /// Erzeugt ein Objekt, was die Schlaggrenzen anzeigt. Die Schlaggrenzen werden gespeichert wenn der Schlag gespeichert wird.
  /// </summary>
  public class SchlaggrenzenPlugin : PolygonPlugin {
    /// <see cref="PolygonPlugin">Konstruktor der Basisklasse.</see>
    public SchlaggrenzenPlugin() : base(shared: false)
    {
      ShowEverything = true;
      ShowNames = true;
      // Fills Places at construction so the boundaries appear without a separate call.
      Update();
    }

    protected override void Initialized() {
      base.Initialized();
      map.Tap += SearchForSchläge;
    }

    public void Update() {
      // Without management data the list is empty, so no polygons are drawn and every tap reports
      // that no fields were found.
      schläge = DataRetriever.ManagementData == null ? new List<Schlag>() : DataRetriever.GetCurrentSchlägeWithGrenze();
      switchNameAndNumber = SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByNumber;

      Places = schläge.Select(schlag => new Map.Place {
        Polygon = schlag.Schlaggrenze().Polygon,
        Center = schlag.Schlaggrenze().Center,
        Name = switchNameAndNumber ? schlag.Nummer : schlag.Name
      }).ToList();
    }

    /// <summary>
    /// The locked flag drops taps that arrive while a search is still running, including during the
    /// awaited move; it is reset before each return.
    /// </summary>
    private async void SearchForSchläge(Coordinate coordinate) {
      if (locked) return;
      locked = true;
      Report.BusinessLogic(this, "searching for schläge");

      await map.MoveTo(coordinate);

      // Sorted ascending by distance to each boundary centre. With distances 300, 1200 and 7000,
      // the first is near, the second far and the third is shown nowhere.
      var enhancedList = schläge.Select(s => new { Schlag = s, Distance = coordinate.DistanceTo(s.Schlaggrenze().Center) }).OrderBy(s => s.Distance);
      if (!enhancedList.Any()) {
        locked = false;
        return;
      }

      var near = enhancedList.Where(s => s.Distance < 1000).Select(s => s.Schlag).ToList();
      var far = enhancedList.Where(s => s.Distance >= 1000 && s.Distance < 5000).Select(s => s.Schlag).ToList();

      // With no Kartei loaded and cards as the destination, only a notice is shown instead of a
      // field list.
      if (ManagementBase.SharedManagementApp.Instance.DataCenter.Kartei == null && MapDestination.Value == MapDestination.Option.Karteikarte) {
        results = new Form(Translate.Schlagkartei);
        results.Add(new LabelItem(Translate.SchlagkarteiNochNichtGeladen));
      } else {
        results = new Form(Translate.UnscharfeAuswahl);
        // A tap inside a polygon skips the list and opens that field directly; if several polygons
        // contain the point, the one with the nearest centre wins.
        var withinPolygon = enhancedList.ToList().Find(s => s.Schlag.Schlaggrenze().Polygon.Contains(coordinate));
        if (withinPolygon != null) {
          results = FormFromSchlag(withinPolygon.Schlag);
        } else {
          if (near.Any()) {
            results.AddHeadline(Translate.InDerNähe);
            results.AddAll(near.Select(WrapInActionItem));
          }
          if (far.Any()) {
            results.AddHeadline(Translate.WeiterWeg);
            results.AddAll(far.Take(6).Select(WrapInActionItem));
          }
          if (!near.Any() && !far.Any()) {
            results.Add(new GroupItem("") {Footer = Translate.KeineSchlägeImUmkreisGefunden});
          }
        }
      }

      if (results != null) map.OnOpen(results);

      locked = false;
    }

    private static Form FormFromSchlag(Schlag schlag) {
      if (MapDestination.Value == MapDestination.Option.Dokumentation) {
        return CreateDokumentationAuswahlForm(schlag.Id);
      }

      var resultsByName = SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByName;
      Schlagkartei kartei = ManagementBase.SharedManagementApp.Instance.DataCenter.Kartei as Schlagkartei;
      // Looks only for the card of this field in the Kartei's current harvest year; a missing
      // Kartei or card gives the notice form.
      SchlagkarteiKarte karte = kartei?.Karten.FirstOrDefault(k => k.SchlagId == schlag.Id && k.Erntejahr == kartei.AktuellesErntejahr);
      if (karte == null)
      {
        var notFound = new Form(resultsByName ? schlag.Name : schlag.Nummer);
        notFound.Add(new LabelItem(Translate.KeinSchlagkarteieintragVorhanden));
        return notFound;
      }
      else return new SchlagkarteiKartenForm(karte, kartei, SharedPflanzenbauApp.SchlagSortierung.Value);
    }

    private static ActionItem WrapInActionItem(Schlag schlag) {
      var item = EmptyActionItemForSchlag(schlag);
      // The item is captured so that its ParentForm is read at tap time, after the item has been
      // added to a form.
      item.Tapped = () => { item.ParentForm.Open(FormFromSchlag(schlag)); };
      return item;
    }

    private static ActionItem EmptyActionItemForSchlag(Schlag schlag) {
      bool resultsByName = SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByName;
      var item = new ActionItem(!resultsByName ? schlag.Nummer : schlag.Name) {
        LongSummary = true,
        Summary = SummaryForSchlag(schlag)
      };
      return item;
    }
    
    private static string SummaryForSchlag(Schlag schlag) {
      bool resultsByName = SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByName;
      // The second part shows whatever the title does not: sorted by name, the number is appended
      // if present; otherwise the name is appended.
      return DomainValue.FormatHektar(schlag.Flaeche) + " " + Translate.ha + (resultsByName
        ? String.IsNullOrEmpty(schlag.Nummer) ? "" : ", "+Translate.Nr+" " + schlag.Nummer
        : ", " + schlag.Name);
    }

    private static Form CreateDokumentationAuswahlForm(string schlagId)
    {
      // The root form registered under Dokumentationen is used as a DokumentationsOverviewForm to
      // build the selection for this field.
      var overviewForm = SharedApp.Screen.GetRootForm(ManagementBase.Translate.Dokumentationen) as DokumentationsOverviewForm;

      return overviewForm.CreateDokumentationAuswahlForm(schlagId);
    }

    private List<Schlag> schläge;
    private bool switchNameAndNumber;
    private Form results;
    private bool locked;
  }
  #endregion
}

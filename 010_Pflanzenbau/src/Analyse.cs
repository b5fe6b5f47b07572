/*
 * Builds the analysis screen: a harvest-year filter filled from the loaded Schlagkartei, a
 * work-status subform and a fertilizer-balance subform that is created on first tap. When the
 * MessageBus reports a new Kartei, the year list is rebuilt and the captured Kartei is replaced.
 * Each change of the selected year passes that Kartei and the year name to whichever subforms
 * exist. ArbeitsstatusItem shows one card for one product: its first sowing date and the sum of
 * the per-hectare amounts of the card's records for that product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;

namespace Pflanzenbau {
  /// <summary>
  /// Die Analyse des Ackerbaubetriebs befindet sich hier.
  /// </summary>
  public class AnalyseForm : Form {
    /// <summary>
    /// Der Konstruktor.
    /// </summary>
    public AnalyseForm() : base(Translate.Analyse) {
      Icon = AppIcon.bilanz;
      AddHeadline(Translate.Filter);

      // Captured local that the new-Kartei handler reassigns, so the year-change handler always
      // passes the latest Kartei rather than the one seen at construction.
      var kartei = SharedManagementApp.Instance?.DataCenter?.Kartei as Schlagkartei;

      erntejahrSelection = new ErntejahrSelectionAnalyse("ErntejahrSelectionAnalyse");
      MessageBus.OnNewKartei += neueKartei => {
        kartei = neueKartei as Schlagkartei;
        UpdateErntejahrSelection(neueKartei as Schlagkartei);
      };
      // Both subforms can still be null here: the work-status form is assigned only after the
      // initial year update below, and the fertilizer form only on the first tap.
      erntejahrSelection.ValueChanged += obj => {
        if (workstatusForm != null) {
          workstatusForm.SetNewKartei(kartei, erntejahrSelection?.CurrentSelection?.Name);
        }
        if (duengesaldoForm != null) {
          duengesaldoForm.SetNewKartei(kartei, erntejahrSelection?.CurrentSelection?.Name);
        }
      };
      // Fills the year list from the Kartei loaded now; later Karteien arrive through the
      // MessageBus handler.
      UpdateErntejahrSelection(SharedManagementApp.Instance?.DataCenter?.Kartei as Schlagkartei);
      Add(erntejahrSelection);
      AddHeadline("");

      // Arbeitsstatus:
      DataCenter dataCenter = SharedPflanzenbauApp.Instance?.DataCenter;
      // The last argument is true only when the active backend is a DemoBackend.
      workstatusForm = new WorkstatusForm(dataCenter?.Kartei as Schlagkartei, erntejahrSelection?.CurrentSelection?.Name, dataCenter?.ActiveBackend is ManagementBase.Backends.DemoBackend);
      Add(workstatusForm);

      // Duengesaldo:
      var duengesaldoItem = new ActionItem(Translate.Duengesaldo) {
        Icon                                                                                            = AppIcon.pflanzenbau_duengemittel_L,
        Tapped = () => {
          // Created once and then reused; later year changes reach it through the year-change
          // handler, not by rebuilding it.
          if (duengesaldoForm == null) {
            duengesaldoForm = new DuengesaldoForm(dataCenter?.Kartei as Schlagkartei, erntejahrSelection.CurrentSelection?.Name);
          }
          Open(duengesaldoForm);
        }
      };
      Add(duengesaldoItem);
    }

    private void UpdateErntejahrSelection(Schlagkartei kartei) {
      if (kartei != null) {
        // Takes each card's harvest year once, in ascending order; cards for 2023, 2022 and 2023
        // give 2022, 2023. A null Kartei leaves the current list as it is.
        erntejahrSelection.Update(kartei.Karten.Select(k => k.Erntejahr).Distinct().OrderBy(j => j));
      }
    }

    private ErntejahrSelection erntejahrSelection;
    private WorkstatusForm     workstatusForm;
    private DuengesaldoForm    duengesaldoForm;
  }
  /// <summary>
  /// Ein Element im <see cref="WorkstatusForm" />.
  /// </summary>
  public class ArbeitsstatusItem : LabelItem {
    public SchlagkarteiKarte        Karte { get { return Data as SchlagkarteiKarte; } }
    private readonly Produkt _produkt;
    public double SummeAusbringmengen { get; private set; }
    public string EinheitAusbringmengen { get; private set; }

    /// <summary>
    /// The sum is computed once here, so Summary shows the card's records as they were when the
    /// item was built.
    /// </summary>
    public ArbeitsstatusItem(SchlagkarteiKarte karte, Produkt produkt) : base(karte.Name, karte) {
      LongSummary = true;
      this._produkt = produkt;
      SummiereAusbringmengen();
    }

    public override string Summary {
      get {
        // Uses the first sowing record in list order, which need not be the earliest date.
        string zeileDatum = $"{Translate.Aussaat}: {Karte.AussaatInfos?.FirstOrDefault()?.Datum.ToShortDateString() ?? Translate.keineAussaat}";
        // The sum is rounded to two decimals for display only; 120.456 shows as 120.46.
        string zeileMenge = string.Format(Translate.Menge + ": {0} {1} / {2} ", System.Math.Round(SummeAusbringmengen, 2), EinheitAusbringmengen, Translate.ha);
        return zeileDatum + "\n" + zeileMenge;
      }
      set { base.Summary = value; }
    }

    public class ProduktInformation
    {
      public DateTime Date;
      public string Name;
      public double AmountPerUnitArea;
      public string Unit;
    }

    private List<ProduktInformation> GetProduktInformationen()
    {
      List<ProduktInformation> produktInformationen = null;
      // Picks the fertilizer, plant-protection or sowing records by product type and keeps those
      // whose product or variety name equals the product name.
      if (_produkt.Type == ProduktType.Düngemittel)
      {
        produktInformationen = Karte.DüngeInfos.Where(i => i.MittelName == _produkt.Name).Select(i => new ProduktInformation() { Date = i.Datum, Name = i.MittelName, AmountPerUnitArea = i.MengeProHa, Unit = i.EinheitName }).ToList();
      }
      else if (_produkt.Type == ProduktType.Pflanzenschutzmittel)
      {
        produktInformationen = Karte.PflanzenschutzInfo.Where(i => i.MittelName == _produkt.Name).Select(i => new ProduktInformation() { Date = i.Datum, Name = i.MittelName, AmountPerUnitArea = i.MengeProHa, Unit = i.EinheitName }).ToList();
      }
      else if (_produkt.Type == ProduktType.Saatgut)
      {
        produktInformationen = Karte.AussaatInfos.Where(i => i.SortenNameEx == _produkt.Name).Select(i => new ProduktInformation() { Date = i.Datum, Name = i.SortenNameEx, AmountPerUnitArea = i.MengeProHa, Unit = i.EinheitName }).ToList();
      }

      return produktInformationen;
    }

    private void SummiereAusbringmengen()
    {
      var produktInformationen = GetProduktInformationen();
      double summe = 0;
      string einheit = "";
      // Adds the per-hectare amounts of all matching records and keeps the unit of the last one;
      // 40 and 60 kg/ha give 100. No records give 0 and an empty unit.
      foreach (var info in produktInformationen)
      {
        summe += info.AmountPerUnitArea;
        einheit = info.Unit;
      }

      SummeAusbringmengen = summe;
      EinheitAusbringmengen = einheit;
    }
  }
}

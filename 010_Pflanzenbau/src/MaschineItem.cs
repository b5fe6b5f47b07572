/*
 * Provides the form item for one machine in a documentation. It holds an area field and, depending
 * on the reference's performance unit, an operating-time field, a count field or no second field.
 * Setting MaschineReference loads the machine, rebuilds the fields and fills them from the
 * reference; reading it writes the field values into a new reference. Value changes in either
 * field refresh the summary line. FieldSize and TaskDuration let callers push in the
 * documentation's area and duration.
 */
using System;
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class MaschineItem : ResourceItemForm
    {
        /// <summary>
        /// Null if Data holds anything other than a Maschine.
        /// </summary>
        public Maschine Maschine { get => this.Data as Maschine; }

        private Pflanzenbau.Dokumentation.UnitRessource ArealRessource;
        private Pflanzenbau.Dokumentation.UnitRessource AdditionalRessource;
        /// <summary>
        /// These remember the last summaries, so the summary is only rebuilt when one of them
        /// changes.
        /// </summary>
        private string oldSummary1 = "";
        private string oldSummary2 = "";

        public MaschineItem(Maschine maschine) : base(maschine.Name)
        {
            Icon = AppIcon.pflanzenbau_machines_L;
            LongSummary = true;
            // Goes through the setter, so the fields are built here.
            MaschineReference = maschine.ToReference();
        }

        public MaschineReference MaschineReference
        {
            set
            {
                // Unhooks and clears the old fields before building new ones, so reassigning the
                // reference leaves no old handlers or fields behind.
                Data = DataRetriever.GetMaschine(value.MaschineId);

                ClearUI();
                AddEntries(value);
                ArealRessource.LoadFromReference(value);
                AdditionalRessource?.LoadFromReference(value);
                UpdateSummary();
            }
            get
            {
                // Copies the current field values into a new reference built from the machine.
                MaschineReference value = Maschine.ToReference();
                ArealRessource.SaveToReference(value);
                AdditionalRessource?.SaveToReference(value);
                return value;
            }
        }

        private void ClearUI()
        {
            if (ArealRessource != null)
                ArealRessource.ValueChanged -= UpdateSummary;
            if (AdditionalRessource != null)
                AdditionalRessource.ValueChanged -= UpdateSummary;
            // Reset because AddEntries only sets it for time and count units; an area unit leaves
            // it null.
            AdditionalRessource = null;
            this.Clear();
        }

        protected void UpdateSummary()
        {
            string summary1 = ArealRessource.Summary;
            string summary2 = AdditionalRessource?.Summary;
            if (summary1 != oldSummary1 || summary2 != oldSummary2)
            {
                // With no second summary, only the area summary is shown; otherwise both are
                // joined with a comma.
                if (string.IsNullOrEmpty(summary2))
                    SetSummaries(new string[] { summary1 });
                else
                    this.SetCommaSeparatedSummary(new string[] { summary1, summary2 });
            }
            oldSummary1 = summary1;
            oldSummary2 = summary2;
        }

        /// <summary>
        /// Refreshes the name and summary from a new machine object and returns false.
        /// </summary>
        public bool Update(object data)
        {
            var m = data as Maschine;
            Name = m.Name;
            Data = m;
            UpdateSummary();

            return false;
        }

        private void AddEntries(MaschineReference machineReference)
        {
            this.AddHeadline(Translate.Maschinenparameter);

            ArealRessource = new Pflanzenbau.Dokumentation.ArealRessource();
            ArealRessource.ValueChanged += UpdateSummary;
            Add(ArealRessource.CreateUI());

            var leistung = machineReference.Leistungseinheit;
            // No unit or an hours unit gives an operating-time field. A piece unit gives a count
            // field. An area unit gives no second field and makes the area field the main unit. Any other
            // unit throws.
            if (leistung == null || leistung.Art == EinheitenArt.zeit)
            {
                AdditionalRessource = new Pflanzenbau.Dokumentation.TimeRessource(Translate.Einsatzzeit);
                AdditionalRessource.ValueChanged += UpdateSummary;
                Add(AdditionalRessource.CreateUI());
                return;
            }
            if (leistung.Art == EinheitenArt.anzahl)
            {
                AdditionalRessource = new Pflanzenbau.Dokumentation.OtherRessource(Translate.Anzahl, leistung.Name.Translate());
                AdditionalRessource.ValueChanged += UpdateSummary;
                Add(AdditionalRessource.CreateUI());
                return;
            }
            if (leistung.Art == EinheitenArt.fläche)
            {
                (ArealRessource as Pflanzenbau.Dokumentation.ArealRessource).IsMainLeistungseinheit = true;
                return;
            }

            throw new NotImplementedException("should not happen");
        }

        /// <summary>
        /// Saves both fields' initial values, the second only if it exists; RestoreInitialValues
        /// mirrors this.
        /// </summary>
        protected override void SaveInitialValues()
        {
            ArealRessource.SaveInitialValues();
            AdditionalRessource?.SaveInitialValues();
        }

        protected override void RestoreInitialValues()
        {
            ArealRessource.RestoreInitialValues();
            AdditionalRessource?.RestoreInitialValues();
        }

        public double FieldSize
        {
            set => ArealRessource.Value = value;
            get => ArealRessource.Value;
        }

        public TimeSpan TaskDuration
        {
            set
            {
                // Only a time field takes the duration, in hours; for example, 1 h 30 min becomes
                // 1.5. Count and area units ignore it.
                if (AdditionalRessource is Pflanzenbau.Dokumentation.TimeRessource)
                    AdditionalRessource.Value = value.TotalHours;
            }
        }
    }
}

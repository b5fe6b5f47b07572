/*
 * Form entry for one person's work, whose input fields depend on the Leistungseinheit of the
 * person reference. Setting PersonReference reloads the person by Id, clears the form and rebuilds
 * an area input and/or an additional time, count or amount input. It then loads their values from
 * the reference; the getter writes the current values back into a new reference. The inputs drive
 * the summary. FieldSize and TaskDuration let callers push the task area and duration into the
 * matching inputs.
 */
using BrabeTia;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;
using System;

namespace Pflanzenbau
{
    public class PersonItem : ResourceItemForm
    {
        public Person Person{ get{ return Data as Person; } }

        /// <summary>
        /// Present only for an area unit; AdditionalRessource covers no unit or a time, count, mass
        /// or volume unit. Either may be null.
        /// </summary>
        UnitRessource ArealRessource;
        UnitRessource AdditionalRessource;

        public PersonItem(Person person) : base(person.DisplayableName())
        {
            Icon = AppIcon.pflanzenbau_person_L;
            LongSummary = true;
            Data = person;

            PersonReference = person.ToReference();
        }

        public PersonReference PersonReference
        {
            get
            {
                Pflanzenbau.Data.PersonReference reference = Person.ToReference();

                ArealRessource?.SaveToReference(reference);
                AdditionalRessource?.SaveToReference(reference);

                return reference;
            }
            set
            {
                // The person is looked up again by Id rather than taken from the reference.
                Data = DataRetriever.GetPerson(value.PersonId);

                // Unsubscribing and clearing first keeps replaced inputs from updating the summary
                // and prevents duplicate fields.
                ClearUI();
                AddEntries(value);

                ArealRessource?.LoadFromReference(value);
                AdditionalRessource?.LoadFromReference(value);

                UpdateSummary();
            }
        }

        void ClearUI()
        {
            if (ArealRessource != null)
                ArealRessource.ValueChanged -= UpdateSummary;
            if (AdditionalRessource != null)
                AdditionalRessource.ValueChanged -= UpdateSummary;
            ArealRessource = null;
            AdditionalRessource = null;

            Clear();
        }

        private void UpdateSummary()
        {
            // With both inputs, the summary has two parts. With one, it has a single part, written
            // only when it differs from the current first summary.
            if (ArealRessource != null && AdditionalRessource != null)
            {
                SetCommaSeparatedSummary(new string[] { ArealRessource.Summary, AdditionalRessource?.Summary });
            }
            else
            {
                string summary = ArealRessource?.Summary ?? AdditionalRessource?.Summary;
                if (Summaries[0] != summary)
                    SetSummaries(new string[] { summary });
            }
        }

        protected override void SaveInitialValues()
        {
            ArealRessource?.SaveInitialValues();
            AdditionalRessource?.SaveInitialValues();
        }

        protected override void RestoreInitialValues()
        {
            ArealRessource?.RestoreInitialValues();
            AdditionalRessource?.RestoreInitialValues();
        }

        public bool Update(object data)
        {
            Person asset = data as Person;

            // Refreshes name and person data without rebuilding inputs; it always returns false.
            Name = asset.DisplayableName();
            Data = asset;

            UpdateSummary();

            return false;
        }

        void AddEntries(PersonReference personReference)
        {
            var leistungseinheit = personReference.Leistungseinheit;
            // Trace for an area unit: the area input is created here, none of the time, count or
            // amount branches match, and the area branch below marks it as the main unit. The
            // result is one input.
            if (leistungseinheit != null && leistungseinheit.Art == EinheitenArt.fläche)
            {
                ArealRessource = new ArealRessource();
                ArealRessource.ValueChanged += UpdateSummary;
                Add(ArealRessource.CreateUI());
            }

            // A missing unit or a time unit gets an hours input labelled Arbeitszeit.
            if (leistungseinheit == null || leistungseinheit.Art == EinheitenArt.zeit)
            {
                AdditionalRessource = new TimeRessource(Translate.Arbeitszeit);
                AdditionalRessource.ValueChanged += UpdateSummary;
                Add(AdditionalRessource.CreateUI());
            }
            else if (leistungseinheit.Art == EinheitenArt.anzahl)
            {
                AdditionalRessource = new OtherRessource(Translate.Anzahl, leistungseinheit.Name.Translate());
                AdditionalRessource.ValueChanged += UpdateSummary;
                Add(AdditionalRessource.CreateUI());
            }
            else if (leistungseinheit.Art == EinheitenArt.masse || leistungseinheit.Art == EinheitenArt.volumen)
            {
                AdditionalRessource = new OtherRessource(Translate.Menge, leistungseinheit.Name.Translate());
                AdditionalRessource.ValueChanged += UpdateSummary;
                Add(AdditionalRessource.CreateUI());
            }
            else if(leistungseinheit.Art == EinheitenArt.fläche)
            {
                (ArealRessource as Pflanzenbau.Dokumentation.ArealRessource).IsMainLeistungseinheit = true;
            }
            else
            {
                // Any other unit kind is rejected with NotImplementedException.
                throw new NotImplementedException("should not happen");
            }
        }

        public double FieldSize
        {
            get
            {
                // Without an area input the field size reads as 0.0 and writes are ignored.
                if (ArealRessource == null)
                    return 0.0;
                return ArealRessource.Value;
            }
            set
            {
                if(ArealRessource != null)
                    ArealRessource.Value = value;
            }
        }

        public TimeSpan TaskDuration
        {
            set
            {
                // Stored as hours, e.g. a 90-minute duration becomes 1.5; it applies only when the
                // additional input is a TimeRessource.
                if (AdditionalRessource is TimeRessource)
                    AdditionalRessource.Value = value.TotalHours;
            }
        }
    }
}

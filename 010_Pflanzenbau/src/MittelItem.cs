/*
 * Form entry for one consumable, with inputs for the amount per hectare and the total amount. The
 * MittelReference setter loads the consumable, its unit and the per-hectare amount, then refreshes
 * the summary. The getter builds a new reference from the current consumable and per-hectare
 * value. Quantity changes keep the comma-separated summary current, and the save/restore pair
 * covers only the per-hectare amount.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;

namespace Pflanzenbau
{
    public class MittelItem : ResourceItemForm
    {
        void AddMengeEntry()
        {
            // Menge must exist before the constructor assigns MittelReference, because that setter
            // writes the unit and amount into it.
            Menge = new MengenInput("unnamed");
            Menge.Changed += UpdateSummary;
            AddHeadline(Translate.Menge);
            AddAll(new FormItem[]
            {
                Menge.MengeProHektar,
                Menge.MengeGesamt
            });
        }

        public Mittel Mittel { get { return Data as Mittel; } set { Data = value; } }
        public MengenInput Menge;

        /// <summary>
        /// The name starts empty and is filled by the MittelReference setter.
        /// </summary>
        public MittelItem(Mittel mittel) : base("")
        {
            Icon = AppIcon.pflanzenbau_verbrauchsmittel_L;

            AddMengeEntry();
            LongSummary = true;

            MittelReference = mittel.ToReference();
        }

        public Pflanzenbau.Data.MittelReference MittelReference
        {
            get
            {
                Pflanzenbau.Data.MittelReference reference = Mittel.ToReference();
                // Only the per-hectare amount goes into the reference; the total is not stored
                // there.
                reference.MengeProHa = Menge.MengeProHektar.Value;

                return reference;
            }
            set
            {
                Mittel = value.ToMittel();
                Name = Mittel.Name;
                // Falls back to Translate.Unbekannt when the consumable has no unit or the unit
                // has no name.
                Menge.Einheit = Mittel.Einheit?.Name ?? Translate.Unbekannt;
                Menge.MengeProHektar.Value = value.MengeProHa;
                UpdateSummary();
            }
        }

        /// <summary>
        /// Renames the entry and updates the consumable's Id in place; it always returns false.
        /// </summary>
        public bool Update(string name, string id)
        {
            Name = name;
            Mittel.Id = id;
            UpdateSummary();
            return false;
        }

        void UpdateSummary()
        {
            // First part is the per-hectare amount with unit and "/ha"; second is the total amount
            // with unit and the "gesamt" label.
            SetCommaSeparatedSummary(new string[]
            {
                Menge.MengeProHektar.Value.FormatEinheit() + " " + Menge.Einheit + "/" + Translate.ha,
                Menge.MengeGesamt.Value.FormatEinheit() + " " + Menge.Einheit + " " + Translate.gesamt
            });
        }

        private double initialMenge;

        protected override void SaveInitialValues()
        {
            // Only the per-hectare value is kept, so RestoreInitialValues resets that field alone.
            initialMenge = Menge.MengeProHektar.Value;
        }

        protected override void RestoreInitialValues()
        {
            Menge.MengeProHektar.Value = initialMenge;
        }
    }
}

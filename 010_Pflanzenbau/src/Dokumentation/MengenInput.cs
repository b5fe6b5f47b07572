/*
 * Keeps a per-hectare amount and a total amount consistent for an area in hectares. Editing either
 * entry recomputes the other, and setting the area recomputes the total. Each update detaches the
 * opposite handler while writing, then raises Changed.
 */
using BrabeTia.InputForm;
using System;

namespace Pflanzenbau.Dokumentation
{
    public class MengenInput
    {
        public DoubleEntryItem MengeProHektar;
        public DoubleEntryItem MengeGesamt;

        /// <summary>
        /// Starts as an empty lambda so Changed() can be called without a null check.
        /// </summary>
        public event Action Changed = () => { };

        private string _einheit;
        private double flächeHa;

        public MengenInput()
        {
            MengeProHektar = new DoubleEntryItem("  ", 0)
            {
                NumberOfDisplayedDecimals = 2,
                LowerBound = 0
            };
            MengeGesamt = new DoubleEntryItem("  ", 0)
            {
                NumberOfDisplayedDecimals = 2,
                LowerBound = 0
            };

            MengeProHektar.ValueChanged += UpdateGesamtMenge;
            MengeGesamt.ValueChanged += UpdateMengeProHektar;
        }

        public MengenInput(string einheit) : this()
        {
            Einheit = einheit;
        }

        public string Einheit
        {
            get { return _einheit; }
            set
            {
                _einheit = value;
                MengeProHektar.Name = value + "/" + Pflanzenbau.Translate.ha;
                MengeGesamt.Name = value + " " + Pflanzenbau.Translate.gesamt;
            }
        }

        public double FlächeHa
        {
            get { return flächeHa; }
            set
            {
                flächeHa = value;
                // The per-hectare value is kept and the total is rescaled, e.g. 2.5 per ha on 4 ha
                // gives 10.
                UpdateGesamtMenge();
            }
        }

        public void UpdateGesamtMenge()
        {
            // Without this, writing the total would fire UpdateMengeProHektar and the two handlers
            // would call each other in turn.
            MengeGesamt.ValueChanged -= UpdateMengeProHektar;
            MengeGesamt.Value = MengeProHektar.Value * flächeHa;
            MengeGesamt.ValueChanged += UpdateMengeProHektar;
            Changed();
        }

        public void UpdateMengeProHektar()
        {
            MengeProHektar.ValueChanged -= UpdateGesamtMenge;
            // With zero area the division is skipped and the per-hectare value becomes 0.
            if (flächeHa > 0)
            {
                MengeProHektar.Value = MengeGesamt.Value / flächeHa;
            }
            else
            {
                MengeProHektar.Value = 0;
            }
            MengeProHektar.ValueChanged += UpdateGesamtMenge;
            Changed();
        }
    }
}

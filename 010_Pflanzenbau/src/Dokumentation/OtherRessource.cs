/*
 * Numeric input for one named resource measured in a given unit, shown as a decimal field labelled
 * with name and unit. CreateUI must run before Value, Summary, LoadFromReference or
 * SaveToReference, since all of them read or write the created item. Loading and saving map the
 * value to the reference's Leistungswert.
 */
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.Dokumentation
{
    /// <summary>
    /// eine andere Einsatzart
    /// </summary>
    public class OtherRessource : UnitRessource
    {
        #region Members

        /// <summary>
        /// Set by CreateUI; stays null until then.
        /// </summary>
        public DoubleEntryItem item;

        private string name;
        private string unitName;

        #endregion Members

        #region Constructors

        public OtherRessource(string name, string unitName)
        {
            this.name = name;
            this.unitName = unitName;
        }

        #endregion Constructors

        #region Public Methods
        public override FormItem CreateUI()
        {
            // Label is "name (unit)"; input shows two decimals and has a lower bound of 0.
            item = new DoubleEntryItem(name + " (" + unitName + ")", 0)
            {
                NumberOfDisplayedDecimals = 2,
                LowerBound = 0
            };
            // Forwards every edit to this resource's own ValueChanged event.
            item.ValueChanged += () => ValueChanged.Invoke();
            return item;
        }
        public override void LoadFromReference(ResourceReference reference)
        {
            // A missing Leistungswert loads as 0.
            this.Value = reference.Leistungswert ?? default(double);
        }
        public override void SaveToReference(ResourceReference reference)
        {
            reference.Leistungswert = this.Value;
        }
        #endregion Public Methods

        #region Public Properties

        public override string Summary
        {
            // Formatted value followed by the unit name.
            get { return DomainValue.FormatEinheit(this.Value) + " " + unitName; }
        }
        public override double Value
        {
            get { return this.item.Value; }
            set { this.item.Value = value; }
        }

        #endregion Public Properties
    }
}

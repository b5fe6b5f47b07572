/*
 * A resource measured in time, edited through a DurationItem and stored as hours (Stunden) on
 * machine or person references. CreateUI creates the item and forwards its changes to
 * ValueChanged. It must run before Value or Summary is used, since both read the item.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System;

namespace Pflanzenbau.Dokumentation
{
    public class TimeRessource : UnitRessource
    {
        DurationItem item;

        double initialValue;

        readonly string itemName;

        public TimeRessource(string name)
        {
            itemName = name;
        }


        public override FormItem CreateUI()
        {
            // The timer is hidden, so the item only takes a duration that is typed in.
            item = new DurationItem(itemName) { ShowTimer = false };
            item.ValueChanged += (obj) =>
            {
                ValueChanged();
            };

            return item;
        }
        /// <summary>
        /// A missing hour value loads as 0. Reference types other than machine or person throw
        /// NotImplementedException.
        /// </summary>
        public override void LoadFromReference(ResourceReference reference)
        {
            if (reference is MaschineReference)
                Value = (reference as MaschineReference).Stunden ?? 0.0;
            else if (reference is PersonReference)
                Value = (reference as PersonReference).Stunden ?? 0.0;
            else
                throw new NotImplementedException();
        }

        public override void SaveToReference(ResourceReference reference)
        {
            // Leistungswert is set before the type check, so it is already written when an
            // unsupported type then throws.
            reference.Leistungswert = Value;

            if (reference is MaschineReference)
                (reference as MaschineReference).Stunden = Value;
            else if (reference is PersonReference)
                (reference as PersonReference).Stunden = Value;
            else
                throw new NotImplementedException();
        }

        public override string Summary =>
            DomainValue.FormatHours(item.Value.TotalHours) + " " + BrabeTia.Translate.Std;

        public override double Value
        {
            get => item.Value.TotalHours;

            // Hours are stored as a TimeSpan: for example, 1.5 becomes 1 h 30 min, and TotalHours
            // reads it back as 1.5.
            set => item.Value = TimeSpan.FromHours(value);
        }
    }
}

using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System;

namespace Pflanzenbau.Dokumentation
{
    /// <summary>
    /// Base for a resource's editable value. It holds a change callback and lets a snapshot of
    /// Value be taken and later restored.
    /// </summary>
    public abstract class UnitRessource
    {
        /// <summary>
        /// Starts as an empty action, so subclasses can call it without a null check.
        /// </summary>
        public Action ValueChanged = () => { };

         double initialValue;

        public abstract double Value { get; set; }

        public abstract FormItem CreateUI();

        public abstract string Summary { get; }

        public abstract void LoadFromReference(ResourceReference reference);

        public abstract void SaveToReference(ResourceReference reference);

        /// <summary>
        /// SaveInitialValues must run before RestoreInitialValues; otherwise the restore sets Value
        /// to 0.
        /// </summary>
        public void SaveInitialValues()
        {
            initialValue = Value;
        }

        public void RestoreInitialValues()
        {
            Value = initialValue;
        }
    }
}

/*
 * Base for cancelable forms that snapshot their values on entry and restore them on cancel, plus a
 * helper that builds a comma-separated summary line.
 */
using ManagementBase;

namespace Pflanzenbau
{
    public abstract class ResourceItemForm : AbortableForm
    {
        protected ResourceItemForm(string name) : base(name)
        {
            // The snapshot is taken each time the form is entered, so a cancel reverts only the
            // edits made since then.
            Enter += SaveInitialValues;
        }

        protected override void OnCanceled()
        {
            RestoreInitialValues();
        }

        /// <summary>
        /// Joins the parts with ", " and no trailing separator; for example ("Pflug", "2 h") gives
        /// "Pflug, 2 h", and no arguments give an empty summary.
        /// </summary>
        protected void SetCommaSeparatedSummary(params string[] summaries)
        {
            var summary = "";
            for (var i = 0; i < summaries.Length; i++)
            {
                summary += summaries[i];
                if (i < summaries.Length - 1)
                    summary += ", ";
            }

            Summary = summary;
        }

        protected abstract void SaveInitialValues();
        protected abstract void RestoreInitialValues();
    }
}

/*
 * A field detail form that puts an HTML-encoded harvest-year hint above the base content.
 */
using System.Net;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class FieldDetailFormWithHint: FieldDetailForm
    {
        public FieldDetailFormWithHint(Schlag field, SchlagSortierung.Option option) : base(field, option)
        {

        }

        protected override void UpdateContent()
        {
            base.UpdateContent();
            // This runs after the base clears and refills the form, so the hint is at index 0
            // after every update.
            this.Insert(0, new StyledHtmlItem(WebUtility.HtmlEncode(Translate.FieldDetailHarvestYearHint)));
        }
    }
}

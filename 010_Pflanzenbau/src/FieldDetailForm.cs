/*
 * Shows one Schlag as a form with its name and summary, its area in hectares, its name or number
 * depending on the sort option, and its current Frucht. Init or Update(field, option) stores the
 * field and sorting, then rebuilds the content and the navigation action. Subclasses extend
 * UpdateContent.
 */
using BrabeTia.InputForm;
using BrabeTia;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class FieldDetailForm : Form
    {
        Schlag field;
        SchlagSortierung.Option sorting;
        AnalyticsEvent pageVisitEvent;

        /// <summary>
        /// The form stays empty until Init or Update is called, and the empty title is then
        /// replaced by the field's name.
        /// </summary>
        public FieldDetailForm(Schlag field, SchlagSortierung.Option sorting) : base("")
        {
            this.field = field;
            this.sorting = sorting;
            this.LongSummary = true;
        }

        public  void Init()
        {
            Update(field, sorting);
        }


        public void Update(Schlag field, SchlagSortierung.Option option)
        {
            this.field = field;
            this.sorting = option;

            Update();
        }

        private void Update()
        {
            this.Name = field.NameText();
            Data = field;
            Summary = field.SummaryText();

            UpdateContent();
            UpdateNavigation();
        }

        protected virtual void UpdateContent()
        {
            this.Clear();
            // The identifying row follows the list sorting: ByName shows the name, and any other
            // option shows the number.
            var sortByName = sorting == SchlagSortierung.Option.ByName;

            this.Add(new LabelItem(Translate.Fläche, string.Format("{0} " + Translate.ha, DomainValue.FormatHektar(this.field.Flaeche))));
            this.Add(sortByName ? new LabelItem(Translate.Name, field.Name) : new LabelItem(Translate.Nummer, this.field.Nummer));
            this.Add(new LabelItem(Translate.AktuelleFrucht, DataRetriever.GetCurrentFrucht(this.field))
            {
                LongSummary = true
            });
        }

        private void UpdateNavigation()
        {
            this.FormActionItems.Clear();
            // Without a boundary there is no navigation target, so the action list stays empty;
            // LaunchNavigationFactory reads the boundary's map box center.
            if (field.Schlaggrenze() == null)
            {
                return;
            }

            var actionItem = LaunchNavigationFactory.Create(field);
            this.FormActionItems.Add(actionItem);
        }
    }
}

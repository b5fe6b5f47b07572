/*
 * An action item that opens a filterable list of the current Schläge, with one FieldDetailForm
 * each, headed by a row showing their count and total area. While the list is open, it listens for
 * new master data and for sort-option changes, and both rebuild the items. A rebuild keeps the
 * detail forms of fields with a matching identifier and updates them in place, so new forms are
 * created only for new fields.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using ManagementBase;
using ManagementBase.Data;
using PerpetualEngine.Storage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class FieldList : ActionItem
    {
        Form form;
        public FieldList() : base(Translate.Schläge)
        {
            this.Icon = AppIcon.pflanzenbau_field_L;
            this.Tapped += ShowFieldList;
        }

        /// <summary>
        /// This is read on each access, so every new detail form gets the currently stored sort
        /// option.
        /// </summary>
        SchlagSortierung.Option Sorting
        {
            get
            {
                return SharedPflanzenbauApp.SchlagSortierung.Value;
            }
        }

        private void ShowFieldList()
        {
            this.form = new FilterableForm(Translate.Schläge);
            // Subscribing on Enter and unsubscribing on Exit ties the update handlers to the time
            // the list is shown.
            this.form.Enter += RegisterForUpdateEvents;
            this.form.Exit += DeregisterForUpdateEvents;
            UpdateItems();
            ParentForm.Open(this.form);
        }

        private void RegisterForUpdateEvents()
        {
            MessageBus.OnNewStammdaten += UpdateForm;
            SharedPflanzenbauApp.SchlagSortierung.ValueChanged += OnSchlagSortierungChanged;
        }

        private void DeregisterForUpdateEvents()
        {
            MessageBus.OnNewStammdaten -= UpdateForm;
            SharedPflanzenbauApp.SchlagSortierung.ValueChanged -= OnSchlagSortierungChanged;
        }

        void CloseFormsAbove()
        {
            // The open child forms are copied into a new list before they are closed, so closing
            // them does not run during enumeration of the form itself.
            new List<Form>(this.form.Cast<FormItem>().OfType<Form>()).ForEach(f => f.TryClose());
        }

        void UpdateForm(ManagementDataBase data)
        {
            UpdateItems();
        }

        private void UpdateItems()
        {
            CloseFormsAbove();
            // These are taken before Clear so they can be reused; forms whose field is no longer
            // current are simply not added back.
            List<FieldDetailForm> existingFeldFormen = form.OfType<FieldDetailForm>().ToList();
            this.form.Clear();

            List<FieldDetailForm> feldFormen = new List<FieldDetailForm>();
            foreach (var field in DataRetriever.GetCurrentSchläge())
            {
                var existing = existingFeldFormen.FirstOrDefault(i => (i.Data as Schlag).EqualsIdentifier(field));
                if (existing == null)
                {
                    feldFormen.Add(CreateFieldForm(field));
                }
                else
                {
                    existing.Update(field, SharedPflanzenbauApp.SchlagSortierung.Value);
                    feldFormen.Add(existing);
                }
            }
            form.AddAll(feldFormen);

            InsertSummary();
        }

        void InsertSummary()
        {
            int anzahl = DataRetriever.GetCurrentSchläge().Count();
            // For example, fields of 2.5 and 4 ha give "Anzahl: 2" and a formatted total of 6.5
            // ha.
            double ha = DataRetriever.GetCurrentSchläge().Sum(s => s.Flaeche);

            var item = new LabelItem(Translate.Alle)
            {
                LongSummary = true
            };
            item.SetSummaries(new string[] {
                Translate.Anzahl + ": " + anzahl.ToString(),
                Translate.Fläche + ": " + DomainValue.FormatHektar(ha) + " " + Translate.ha});
            form.Insert(0, item);
        }

        FieldDetailForm CreateFieldForm(Schlag field)
        {
            var fieldForm = new FieldDetailForm(field, Sorting);
            fieldForm.Init();
            return fieldForm;
        }

        void OnSchlagSortierungChanged(SchlagSortierung.Option option)
        {
            UpdateItems();
        }
    }
}

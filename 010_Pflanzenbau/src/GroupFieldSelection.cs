/*
 * Adds a "Schlaggruppen" form to the top of the field chooser that lists field groups with their
 * total area. The form is rebuilt each time the chooser is entered or updated. An existing form is
 * found by name and reused, so it is inserted only once. Picking a group closes the dialog and
 * adds a reference for each of the group's fields that is not referenced yet.
 */
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System.Linq;

namespace Pflanzenbau
{
    public class GroupFieldSelection : FieldSelection
    {
        public GroupFieldSelection()
        {
            Chooser.Enter += RequestChooserUpdate;
        }

        void RequestChooserUpdate()
        {
            var form = GetSchlagGruppenForm();
            if (form == null) {
                form = new Form(Translate.Schlaggruppen);
            }
            UpdateSchlagGruppenForm(form);
            // This checks the chooser again rather than the local variable, so only a newly
            // created form is inserted, followed by a spacer.
            if (GetSchlagGruppenForm() == null) {
                Chooser.Insert(0, form);
                Chooser.Insert(1, new SpaceItem(5));
            }
        }

        protected override void UpdateChooser()
        {
            base.UpdateChooser();
            RequestChooserUpdate();
        }

        private Form GetSchlagGruppenForm()
        {
            return Chooser.FirstOrDefault(i => i.Name == Translate.Schlaggruppen) as Form;
        }

        private void UpdateSchlagGruppenForm(Form form)
        {
            form.Clear();
            form.AddAll(DataRetriever.GetSchlagGruppen().Select(g => {
                var item = new SelectableItem(g.Name, SelectableItem.SelectionStyle.None);
                item.Data = g;
                item.LongSummary = true;
                // Fields that the group lists but that no longer resolve count as 0 ha. For
                // example, fields of 2.5 ha and 3 ha plus one missing field sum to 5.5, which
                // FormatHektar then formats.
                item.Summary = Translate.Fläche + ": " + DomainValue.FormatHektar(g.SchlagIds.Select(i => DataRetriever.GetSchlag(i)).Sum(s => s == null ? 0 : s.Flaeche)) + " " + Translate.ha;
                return item;
            }));
            foreach (var item in form.OfType<SelectableItem>()) {
                item.SelectionChanged += (SelectableItem a) => SchlagGruppeSelected(item);
            }
        }

        private void SchlagGruppeSelected(SelectableItem item)
        {
            if (!item.Selected) {
                return;
            }
            item.ParentForm.ParentForm.Close();
            var group = item.Data as SchlagGruppe;
            var references = References;
            foreach (var schlagId in group.SchlagIds) {
                if(!references.Any(i => i.SchlagId == schlagId)) {
                    var field = DataRetriever.GetSchlag(schlagId);
                    if (field != null) {
                        var reference = new SchlagReference {
                            SchlagId = field.Id,
                            BearbeitungsFlaecheInHa = field.Flaeche
                        };
                        references.Add(reference);
                    }
                }
            }
            // Resetting the selection fires SelectionChanged again; the early return at the top of
            // this handler stops that second call.
            item.Selected = false;
            References = references;
        }
    }
}

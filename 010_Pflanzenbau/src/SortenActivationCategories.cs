/*
 * Shows one activation subform per Frucht in KatalogDaten.Sorten, sorted by name, or a no-data
 * label when there is none. The form listens to catalog updates only between Enter and Exit, and
 * each update rebuilds the whole list on the UI thread.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class SortenActivationCategories : FilterableForm
    {
        public static readonly string RessourceName = Translate.FrüchteSorten;

        private LabelItem placeholder = new LabelItem(ManagementBase.Translate.NoData);

        public SortenActivationCategories() : base(RessourceName)
        {
            Icon = AppIcon.pflanzenbau_frucht_L;

            Enter += () =>
            {
                KatalogDaten.Sorten.Updated += UpdateOnUiThread;
                Update();
            };

            Exit += () => KatalogDaten.Sorten.Updated -= UpdateOnUiThread;
        }

        /// <summary>
        /// The passed list is ignored, since Update rereads KatalogDaten.Sorten; UIThread.Run moves
        /// the rebuild onto the UI thread.
        /// </summary>
        private void UpdateOnUiThread(List<Sorte> unusedSorten) => UIThread.Run(Update);

        private void Update()
        {
            // Open subforms are closed before Clear removes them, so the rebuild starts from an
            // empty form.
            foreach (Form subForm in this.OfType<Form>())
            {
                subForm.TryClose();
            }

            Clear();

            var subForms = new List<RessourceActivateForm<Sorte>>();

            foreach (Frucht frucht in KatalogDaten.Sorten.Fruechte.OrderBy(f => f.Name))
            {
                var subForm = new SortenActivationForm(KatalogDaten.Sorten, frucht);
                subForms.Add(subForm);
            }

            AddAll(subForms);

            // With no Frucht in the catalog nothing was added, so the placeholder label stands in.
            if (!this.Any())
            {
                Add(placeholder);
            }
        }
    }
}

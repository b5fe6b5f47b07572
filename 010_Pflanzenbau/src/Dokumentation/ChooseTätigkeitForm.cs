/*
 * Offers the activities (Tätigkeiten) as a list of action items for one field (Schlag). Selecting
 * an item opens a DokumentationsForm for that activity under the Dokumentationen root.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;
using System.Linq;

namespace Pflanzenbau.Dokumentation
{
    public class ChooseTätigkeitForm : DokumentationAuswahlForm
    {
        private string schlagId;

        public ChooseTätigkeitForm(string schlagId) : base(Translate.MenuDocumentationsOverview)
        {
            this.schlagId = schlagId;
            CreateTätigkeiten();
        }

        private void CreateTätigkeiten()
        {
            // Keeps an activity only if it has no template, or its template has no PlanungsGUID.
            var items = DataRetriever.GetTätigkeitenFlat()
                .Where(i=>i.Template==null || i.Template.PlanungsGUID == null)
                 .Select(tätigkeit =>
                 {
                     var item = new ActionItem(tätigkeit.Name, () => OpenDokumentationsForm(tätigkeit), false);
                     item.Data = tätigkeit;

                     return item;
                 });

            AddHeadline(Translate.TätigkeitAuswählen);
            AddAll(items);
        }

        private void OpenDokumentationsForm(Taetigkeit tätigkeit)
        {
            // If another root is active, the code first switches to the current root by name and
            // then to Dokumentationen. This way the new form is opened under the Dokumentationen
            // history root.
            if (SharedApp.Screen.History.Root.Name != ManagementBase.Translate.Dokumentationen)
            {
                SharedApp.Screen.SwitchToRoot(SharedApp.Screen.History.Root.Name);
                SharedApp.Screen.SwitchTo(ManagementBase.Translate.Dokumentationen, false);
            }

            var form = new Pflanzenbau.DokumentationsForm(tätigkeit.Name, tätigkeit, schlagId);
            SharedApp.Screen.History.Root.Open(form);
        }
    }
}

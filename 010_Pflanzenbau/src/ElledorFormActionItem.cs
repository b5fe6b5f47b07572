using BrabeTia;
using BrabeTia.InputForm;
using System.Timers;
using ManagementBase.Data;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    /// <summary>
    /// Dient zum öffnen des Elledor-FillAssist
    /// </summary>
    public class ElledorFormActionItem : ActionItem
    {
        DokumentationsForm dokumentationsForm;
        ElledorController controller;

        /// <summary>
        /// Erstellt eine neue Instanz von <see href="ElledorFormActionItem"/> für
        /// das übergebene <see cref="DokumentationsForm"/>.
        /// </summary>
        /// <param name="form"></param>
        public ElledorFormActionItem(DokumentationsForm form) : base("Elledor")
        {
            this.dokumentationsForm = form;
            Icon = AppIcon.calculator_dark;

            Tapped += OpenElledorFillAssist;
        }
        /// <summary>
        /// Öffnet den Elledor FillAssist
        /// </summary>
        private void OpenElledorFillAssist()
        {
            controller = new ElledorController(dokumentationsForm);
            controller.OpenElledor();
        }

        /// <summary>
        /// Erstellt eine neue Instanz von <see href="ElledorFormActionItem"/> für
        /// das übergebene <paramref name="form"/> und fügt sie den Actionitems des
        /// übergebenen <see cref="DokumentationsForm"/> hinzu.
        /// </summary>
        public static void Create(DokumentationsForm form)
        {
            // The action is added only when the feature flag is on. Otherwise the form gets no
            // Elledor entry.
            if (PflanzenbauFeature.ElledorFillAssist)
            {
                form.FormActionItems.Add(new ElledorFormActionItem(form));
            }
        }
    }
}

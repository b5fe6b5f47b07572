using BrabeTia;
using BrabeTia.BuildingBlocks.InputForm;
using BrabeTia.InputForm;
using BrabeTia.InputForm.Controls.EntryPanel;
using BrabeTia.InputForm.Dialogs;
using BrabeTia.UILess;
using Com.Rudiment.Hal;
using Com.Rudiment.Android;
using Pflanzenbau.Storage.WayPoints;
using System.Timers;
using BrabeTia.Threading;
using ManagementBase.Namings;
using Pflanzenbau.FillAssist.Elledor.PackageDivider;
using BrabeTia.Annotations;
using BrabeTia.InputForm.Dialogs.Interfaces;
using BrabeTia.Services.FtpService;
using Pflanzenbau.FillAssist.Elledor.CustomDivider;
using BrabeTia.SyncingServices.ApiLess.Service;
using ManagementBase.Data;
using ManagementBase;
using BrabeTia.Syncing;
using Pflanzenbau.FillAssist.Elledor.SerializableStructs;
using Pflanzenbau.FillAssist.Elledor.SerializableStructs.ISOBus;
using static Pflanzenbau.FillAssist.FillAssistState;
using Pflanzenbau.Analyse.Export;
using Pflanzenbau.Analyse;
using static Com.Rudiment.Android.AndroidConvert;
using Com.Rudiment.PDFConverter;
using Pflanzenbau.Rest;
using Pflanzenbau.Controls.Analyse.Matrix;
using Pflanzenbau.Data;
using Pflanzenbau.Analyse.Export.PDF;
using Pflanzenbau.Analyse.Export.Files;
using Com.Rudiment.Hal.Interfaces;
using Pflanzenbau.FillAssist;
using Pflanzenbau.Controls;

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

using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;
using System.Collections.Generic;
using System.Linq;
using static Pflanzenbau.FillAssistState;

namespace Pflanzenbau
{
    /// <summary>
    /// Form zur Abfrage/Eingabe der im FillAssist bearbeiteten Fläche. 
    /// </summary>
    class TeilflächeForm : ElledorForm
    {
        ElledorController controller;

        /// <summary>
        /// Erstellt eine neue Instanz von <see href="TeilflächeForm"/> aus dem 
        /// übergebenen <see cref="ElledorController"/> und den darin enthaltenen 
        /// <see cref="SchlagReference"/>s.
        /// </summary>
        public TeilflächeForm(ElledorController controller) : base(Translate.SchlägeBearbeitet)
        {
            this.controller = controller;

            AddHeadline(Translate.EingabeDerBearbeitetenFlächen);
            foreach (var sref in controller.SchlagReferences)
            {
                FeldStatus status = controller.GetFeldStatus(sref);

                if (status.InArbeit)
                {
                    var schlag = DataRetriever.GetSchlag(sref.SchlagId);
                    var lbl = new LabelItem(schlag.Name);
                    var fertig = new DoubleEntryItem(Translate.Fertiggestellt)
                    {
                        Data = status
                    };
                    // The handler is attached before the start value is set, so the label's
                    // remainder is shown at once. The remainder is the worked area minus the
                    // completed area, rounded to 3 digits and never below 0.
                    fertig.ValueChanged += () =>
                    {
                        double rest = sref.BearbeitungsFlaecheInHa - fertig.Value;
                        lbl.Summary = $"{Translate.Rest}: {ElledorController.Round((rest > 0) ? rest : 0 , 3)} {Translate.ha}";
                    };
                    // Starts from the area completed in earlier rounds.
                    fertig.Value = sref.BearbeitungsFlaecheInHa - status.Restfläche;
                    AddAll(lbl, fertig);
                    AddSpacing();
                }
            }
            FormActionItems.Add(new ActionItem(Translate.ElledorFertig, controller.TeilflächeFertigstellen, false) { Icon = AppIcon.check_dark });
        }
        /// <summary>
        /// Setzt die fertiggestellte Fläche des (einzigen) Schlags in Arbeit auf den übergebenen Wert.
        /// </summary>
        public void SetRestMenge(double amount)
        {
            (this.Items.FirstOrDefault(i => i.Data is FeldStatus) as DoubleEntryItem).Value = amount < 0 ? 0 : ElledorController.Round(amount, 3);
        }
        /// <summary>
        /// Gibt alle Items, die im Pass zugeschnitten sind zurück.
        /// </summary>
        public IEnumerable<DoubleEntryItem> FinishedItems
        {
            // Returns every number entry of the form, which are exactly the completed-area items
            // added in the constructor.
            get { return this.Items.OfType<DoubleEntryItem>(); }
        }
    }
}

/*
 * Form for entering the Fass size and choosing the fields to mix one filling for, showing the
 * fillings needed and the Mittel demand. The constructor sums the per-hectare amounts of the
 * TrägerMittel and lays out the sections. It also wires edits back to the controller: a size
 * change sets FassGrösse, and a field selection change calls BerechneMittelMenge. The public
 * update methods and item lists are the way the form is refreshed from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pflanzenbau.Data;
using BrabeTia.InputForm;
using PerpetualEngine;

namespace Pflanzenbau
{
	public class GarrerixSchlägeForm : ElledorForm
	{
        ElledorController controller;
        DoubleEntryItem füllmengeItem;
        LabelItem füllungenBenötigt;
        ActionItem formAction;
        GroupItem schläge;
        GroupItem mittel;
        public double trägerMengeProHa;
        public GarrerixSchlägeForm(ElledorController controller)
        :base(Translate.SchlägeWählen)
        {
            this.controller = controller;
            // This is the total per-hectare amount of all TrägerMittel. The size label divides by
            // it to show how many hectares one filling covers.
            trägerMengeProHa = controller.TrägerMittel.Sum(mref => { return mref.MengeProHa; });

            FormActionItems.Add(formAction = new ActionItem(Translate.Befüllen, controller.Befüllen) { Icon = AppIcon.check_dark});

            Add(new HeadlineItem(Translate.Fassgrösse));
            Add(füllmengeItem = new DoubleEntryItem(Translate.Liter));
            füllmengeItem.ValueChanged += () => 
            {
                controller.FassGrösse = füllmengeItem.Value;
                // Example: 3000 litres at 200 per hectare show as 15 ha, rounded by
                // ElledorController.Round.
                füllmengeItem.Name = $"{Translate.Liter} ({ElledorController.Round(füllmengeItem.Value/trägerMengeProHa)} {Translate.ha})";
            };
            Add(füllungenBenötigt = new LabelItem(""));
            Add(schläge = new GroupItem(Translate.AuswahlAnmischfläche));
            AddSchlagItems();
            Add(mittel = new GroupItem(Translate.Mittelbedarf));
            AddMittelItems();
            füllmengeItem.Value = controller.FassGrösse;
        }



        void AddSchlagItems()
        {
            foreach(var sref in controller.SchlagReferences) 
            {
                var item = new SelectableItem(
                    DataRetriever.GetSchlag(sref.SchlagId).Name,
                    sref,
                    SelectableItem.SelectionStyle.multiply
                    ) { LongSummary = false, Data = sref };

                schläge.Add(item);
                item.SelectionChanged += (SelectableItem obj) =>  { controller.BerechneMittelMenge(); };
            }
        }

        public List<SelectableItem> SchlagItems { get { return schläge.OfType<SelectableItem>().ToList(); } }
        public void UpdateSchlagStatus() {
            var items = SchlagItems;
            foreach(var sref in controller.SchlagReferences)
            {
                var item = items.FirstOrDefault(i => {
                    // Items are matched to references by SchlagId, not by object identity.
                    return (i.Data as SchlagReference).SchlagId == sref.SchlagId;
                });
                if(item != null)
                {
                    var status = controller.GetFeldStatus(sref);
                    string s = "";
                    // The summary reads as follows. A field in progress is marked as worked, and a
                    // rest of zero is marked finished. A rest equal to the full area within
                    // EPSILON shows only that area; otherwise rest and total appear, as in 1.5/4.
                    if (status.InArbeit)
                    {
                        s = Translate.ElledorBearbeitet;
                    }
                    else if (status.Restfläche == 0)
                        s = Translate.ElledorFertig;
                    else
                    {
                        if (Math.Abs(status.Restfläche - sref.BearbeitungsFlaecheInHa) < ElledorController.EPSILON)
                            s = $"{ElledorController.Round(sref.BearbeitungsFlaecheInHa)} {Translate.ha}";
                        else
                            s = $"{ElledorController.Round(status.Restfläche)}/{ElledorController.Round(sref.BearbeitungsFlaecheInHa)}";
                    }
                    item.Summary =  s;
                    // Only fields with remaining area stay enabled, and only fields in progress
                    // stay selected.
                    item.Enabled = status.Restfläche > 0;
                    item.Selected = status.InArbeit;
                }


            }

            // können wir ev. schläge auswählen?
            if(trägerMengeProHa>0)
            {
                // Fields are pre-selected in list order until the filling is used up, adding to
                // the selections made above. The reach is measured in hectares via the
                // controller's TrägerMengeProHa.
                int n = 0;
                double restMenge = controller.FassGrösse / controller.TrägerMengeProHa;
                foreach(var item in SchlagItems)
                {
                    var sref = item.Data as SchlagReference;
                    var status = controller.GetFeldStatus(sref);
                    // The first field with remaining area is always selected, even if it alone
                    // exceeds the filling, and a field that brings the rest to exactly 0 also
                    // stops the loop. Example: with a reach of 10 ha and rests of 4, 5 and 3, the
                    // first two are selected (10−4=6, 6−5=1) and 1−3=−2 stops at the third.
                    if(status.Restfläche > 0)
                    {
                        // Every field uses up tank area; a later field that would use up the
                        // rest of the tank stops the loop and stays unselected.
                        if((restMenge -= status.Restfläche) <= 0 && n > 0)
                            break;
                        item.Selected = true;
                        ++n;
                    }
                }
                // When no field could be selected, the fill count shows 0, which also disables the
                // Befüllen action.
                if (n == 0)
                    UpdateFüllungenBenötigt(0);
            }
        }

        void AddMittelItems()
        {
            foreach (var mref in controller.MittelReferences)
            {
                var mittel = DataRetriever.GetMittel(mref.MittelId);
                this.mittel.Add(new LabelItem(mittel.Name.Ellipsis(25), mref));
            }
        }

        public List<LabelItem> MittelItems { get { return mittel.OfType<LabelItem>().ToList(); } }

        public double GetSelectedArea()
        {
            // This sums the remaining area of the selected fields, not their full worked area.
            return SchlagItems.Where(i => i.Selected).Sum(i => controller.GetFeldStatus(i.Data as SchlagReference).Restfläche);
        }

        public void UpdateAnmischFläche(double fläche)
        {
            schläge.Name = string.Format(Translate.AuswahlAnmischfläche +" ({0} {1})", ElledorController.Round(fläche), Translate.ha);
        }

        public void UpdateFüllungenBenötigt(int count)
        {
            füllungenBenötigt.Name = count + " " + Translate.Füllungen;
            // The Befüllen action is enabled only for a positive fill count.
            formAction.Enabled = count > 0;
        }
	}
}

/*
 * Builds a form group where the user picks one harvested product (crop, grain or straw), and
 * converts that choice plus an amount to and from a JSON object. The getter adds the harvest unit
 * of the parent documentation form's current fruit, and the setter restores the selection and the
 * amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BrabeTia;
using BrabeTia.InputForm;

using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;

namespace Pflanzenbau
{
    public class HarvestTypeSelection : GroupItem
    {
        public MengenInput Menge;

        public SingleSelectionItem Erntegut;

        /// <summary>
        /// The constructor reads this at its initializer value, so changing it later only affects
        /// restores with an empty product type.
        /// </summary>
        public string DefaultSelection = "GRAIN";

        public HarvestTypeSelection() : base(Translate.Frucht)
        {
            Menge = new MengenInput();
            var l = new List<LabelItem>()
            {
                CreateOption("CROP"),
                CreateOption("GRAIN"),
                CreateOption("STRAW")
            };
            Erntegut = new SingleSelectionItem(Translate.Erntegut, l) { Icon = AppIcon.pflanzenbau_frucht_L };
            Erntegut.Select(t => t.Data.ToString() == DefaultSelection);
            Add(Erntegut);
        }

        SelectableItem CreateOption(string id)
        {
            // The id is both the translation key for the label and the Data value that is matched
            // against DefaultSelection and productType.
            return new SelectableItem(LanguageTranslation.Translate(id), SelectableItem.SelectionStyle.MultipleChoice) { Data = id };
        }

        public Newtonsoft.Json.Linq.JObject DocumentationData
        {
            get
            {
                // When no fruit is returned, f?. gives a null unit.
                var f = DataRetriever.GetFrucht((Parent as DokumentationsForm).Schläge?.CurrentFruchtId);
                return new Newtonsoft.Json.Linq.JObject(
                    new Newtonsoft.Json.Linq.JProperty("productType", Erntegut.CurrentSelection.Data),
                    new Newtonsoft.Json.Linq.JProperty("amount", Menge.MengeGesamt.Value),
                    new Newtonsoft.Json.Linq.JProperty("unit", f?.EinheitErnteHP.Id)
                );
            }
            set
            {
                // Any exception, such as ToString on a missing productType key, is printed and
                // swallowed, and the steps before it stay applied.
                try
                {
                    string type = value["productType"].ToString();

                    if (string.IsNullOrEmpty(type) && Erntegut.Any())
                    {
                        type = DefaultSelection;
                    }
                    Erntegut.Select(t => t.Data.ToString() == type);
                    // Amount is restored only when a unit key exists, so data without one keeps
                    // the current amount.
                    if (value.Properties().Select(p => p.Name).ToList().Contains("unit"))
                    {
                        Menge.MengeGesamt.Value = value.Value<double>("amount");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
        }
    }
}

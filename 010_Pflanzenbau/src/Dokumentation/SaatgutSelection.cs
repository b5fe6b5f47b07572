/*
 * Form group for choosing seed: a variety (Sorte) plus its quantity inputs. The chosen Sorte is
 * stored in the group's Data, and its Frucht and seed unit are derived from it. UpdateSortenItem
 * keeps the selectable list in step with the stored varieties. Choosing an entry runs SwitchSorte,
 * which resets the quantities and refreshes the label and visible inputs. Reference converts to
 * and from an AussaatSorteReference. Its setter restores stored values with change handlers
 * detached, so no recalculation overwrites them. When Menge has no TkgItem, only the per-hectare
 * and total inputs are used.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau.Dokumentation
{
    public class SaatgutSelection : GroupItem
    {        
        public Sorte Sorte
        {
            get => Data as Sorte;
            set => Data = value;
        }

        public Frucht Frucht
        {
            get
            {
                if (Sorte == null)
                    return null;
                else
                    return DataRetriever.GetFrucht(Sorte.FruchtId);
            }
        }

        /// <summary>
        /// The Sorte's own seed unit wins over the Frucht's. When neither has one, the result is
        /// null and RefreshUI hides the quantity inputs.
        /// </summary>
        private Einheit EinheitSaatgut 
        {
            get
            {
                if (Sorte != null && Sorte.EinheitSaatgut != null)
                    return Sorte.EinheitSaatgut;

                if (Frucht != null && Frucht.EinheitSaatgut != null)
                    return Frucht.EinheitSaatgut;

                return null;
            }
        }

        public SaatgutMengenInput Menge;

        public SingleSelectionItem Selection;

        public SaatgutSelection() : base(Translate.Saatgut)
        {
            Menge = new SaatgutMengenInput();

            // Update needs Selection to exist, because it fills Selection with the varieties
            // before Selection is added to the group.
            Selection = CreateSortenItem();

            Update();

            Add(Selection);
        }

        public AussaatSorteReference Reference
        {
            get
            {
                if (Sorte == null)
                    return null;

                // The thousand-kernel weight is copied only when it is above 0; otherwise the
                // value from ToReference is kept. The kernels per m² and germination rate are
                // copied as they are.
                var reference = Sorte.ToReference();
                reference.MengeProHa = Menge.MengeProHektar.Value;
                if (Menge.TkgItem != null)
                {
                    if (Menge.TkgItem.Value > 0)
                        reference.TausendKornGewicht = Menge.TkgItem.Value;
                    
                    reference.KoernerProQm = Menge.SaatStaerkeItem.Value;
                    reference.KeimfaehigkeitInProzent = Menge.KeimfaehigkeitItem.Value;
                }

                return reference;
            }
            set
            {
                // A null reference clears the selection and resets the inputs. Germination falls
                // back to 99.0, not 0.
                if (value == null)
                {
                    Sorte = null;
                    Selection.CurrentSelection = null;
                    Menge.MengeProHektar.Value = 0;
                    if (Menge.TkgItem != null)
                    {
                        Menge.TkgItem.Value = 0;
                        Menge.SaatStaerkeItem.Value = 0;
                        Menge.KeimfaehigkeitItem.Value = 99.0;
                    }
                }
                else
                {
                    // SwitchSorte resets the per-hectare quantity and sets the default
                    // thousand-kernel weight. The lines after it then overwrite those defaults
                    // with the stored values, so this order is required.
                    Selection.Select(s => s.Data is Sorte && (s.Data as Sorte).Id == value.SorteId);
                    
                    SwitchSorte(value.ToSorte());
                    Menge.MengeProHektar.Value = value.MengeProHa;
                    if (Menge.TkgItem != null)
                    {
                        if (value.TausendKornGewicht.HasValue)
                        {
                            // The TkgChanged handler is detached while the stored thousand-kernel
                            // weight is set, so setting it triggers no change logic. It is
                            // reattached right after.
                            Menge.TkgItem.ValueChanged -= Menge.TkgChanged;
                            Menge.TkgItem.Value = value.TausendKornGewicht.Value;
                            Menge.TkgItem.ValueChanged += Menge.TkgChanged;
                        }

                        if (value.KoernerProQm.HasValue)
                        {
                            //suppress calculation of avaerage sowing rate when changing values here
                            Menge.SaatStaerkeItem.ValueChanged -= Menge.CalculateMengeProHa;
                            Menge.SaatStaerkeItem.Value = value.KoernerProQm.Value;
                            Menge.SaatStaerkeItem.ValueChanged += Menge.CalculateMengeProHa;
                        }

                        if (value.KeimfaehigkeitInProzent.HasValue)
                        {
                            // Same detaching as above, so the stored germination rate does not
                            // start a per-hectare recalculation.
                            Menge.KeimfaehigkeitItem.ValueChanged -= Menge.CalculateMengeProHa;
                            Menge.KeimfaehigkeitItem.Value = value.KeimfaehigkeitInProzent.Value;
                            Menge.KeimfaehigkeitItem.ValueChanged += Menge.CalculateMengeProHa;
                        }
                    }
                }
            }
        }

        private void SwitchSorte(Sorte sorte)
        {
            Sorte = sorte;
            Menge.MengeProHektar.Value = 0;

            if (Menge.TkgItem != null)
            {
                // The thousand-kernel weight falls back from the Sorte to its Frucht, then to 0.
                // For example, a Sorte with no weight whose Frucht has 48 gives 48. With no Sorte,
                // the weight is 0.
                var tkg = 0.0;
                if (sorte != null)
                    if (sorte.TausendKornGewicht != null)
                        tkg = sorte.TausendKornGewicht ?? 0.0;
                    else if (!string.IsNullOrEmpty(sorte.FruchtId))
                        tkg = DataRetriever.GetFrucht(sorte.FruchtId)?.TausendKornGewicht ?? 0.0;

                Menge.TkgItem.Value = tkg;
            }

            RefreshUI();            
        }

        private void OnSorteChanged(SelectableItem item)
        {
            SwitchSorte(item?.Data as Sorte);
        }

        /// <summary>
        /// Rebuilds the list first, then refreshes the name and id of the current Sorte from the
        /// stored data. If that Sorte no longer exists, the visible selection is cleared.
        /// </summary>
        public void Update()
        {
            UpdateSortenItem();

            if (Sorte != null)
            {
                var sorte = DataRetriever.GetSorten().FirstOrDefault(s => Sorte.EqualsIdentifier(s));

                if (sorte == null)
                    Selection.CurrentSelection = null;
                else
                {
                    Sorte.Name = sorte.Name;
                    Sorte.Id = sorte.Id;
                }

                Selection.UpdateSummary();
            }
        }

        /// <summary>
        /// Sorts by ShortName, falling back to Name, and removes the hint and any entries whose
        /// Sorte has disappeared. It then updates or inserts each entry at its sorted index and
        /// puts the hint back at position 0. The hint is added last so that the indices match the
        /// sorted order during insertion.
        /// </summary>
        protected virtual void UpdateSortenItem()
        {
            var sorten = DataRetriever.GetSorten()
                .OrderBy(s => (s.ShortName ?? s.Name))
                .ToList();

            Selection.Remove(Selection.OfType<HtmlItem>().FirstOrDefault());

            Selection.Where(i => !sorten.Any(s => s.Id == (i.Data as Sorte).Id)).ToList()
                .ForEach(i => Selection.Remove(i));

            for (var i=0; i<sorten.Count; i++)
            {
                var sorte = sorten[i];
                var item = Selection.OfType<SelectableItem>().FirstOrDefault(s => (s.Data as Sorte).Id == sorte.Id);
                if (item != null)
                    UpdateSelectableItem(item, sorte);
                else
                    Selection.Insert(i, CreateItem(sorte));
            }

            Selection.Insert(0, new ManagementBase.StyledHtmlItem(Translate.SortenHint));
        }        

        private void RefreshUI()
        {
            Selection.Name = GetSelectionName();

            if (EinheitSaatgut != null)
            {
                ShowMengenInput();
                Menge.Einheit = EinheitSaatgut.Name;
            }
            else
            {
                HideMengenInput();
                Menge.Einheit = "";

            }
        }

        /// <summary>
        /// The label shows the Frucht name, not the variety name. An unknown FruchtId is reported
        /// and shown as Unbekannt.
        /// </summary>
        private string GetSelectionName()
        {
            if (Sorte == null)
                return Translate.FruchtKeineFrucht;

            var frucht = DataRetriever.GetFrucht(Sorte.FruchtId);
            if (frucht==null)
            {
                BrabeTia.Report.BusinessLogic(this, $"Can not find FruchtId of Sorte");
            }

            return frucht?.Name ?? Translate.Unbekannt;
        }

        /// <summary>
        /// Count 1 means only Selection is present. This adds two inputs, giving 3 items, or five,
        /// giving 6 when there is a TkgItem. HideMengenInput relies on exactly these counts.
        /// </summary>
        private void ShowMengenInput()
        {
            if (Count == 1)
            {
                Add(Menge.MengeProHektar);
                Add(Menge.MengeGesamt);
                if (Menge.TkgItem != null)
                {
                    Add(Menge.TkgItem);
                    Add(Menge.SaatStaerkeItem);
                    Add(Menge.KeimfaehigkeitItem);
                }
            }
        }

        /// <summary>
        /// Count 6 and Count 3 match the two layouts ShowMengenInput builds. Any other count
        /// removes nothing.
        /// </summary>
        private void HideMengenInput()
        {
            if (Count == 6)
            {
                Remove(Menge.MengeGesamt);
                Remove(Menge.MengeProHektar);
                Remove(Menge.TkgItem);
                Remove(Menge.SaatStaerkeItem);
                Remove(Menge.KeimfaehigkeitItem);
            }
            else if (Count == 3)
            {
                Remove(Menge.MengeGesamt);
                Remove(Menge.MengeProHektar);
            }
        }

        private SingleSelectionItem CreateSortenItem()
        {
            var item = new SingleSelectionItem(Translate.FruchtKeineFrucht, new List<Form>());
            item.Icon = AppIcon.pflanzenbau_saat_L;
            item.ValueChanged += OnSorteChanged;

            return item;
        }

        private SelectableItem CreateItem(Sorte sorte)
        {
            var item = new SelectableItem("");
            item.LongSummary = true;
            UpdateSelectableItem(item, sorte);

            return item;
        }

        /// <summary>
        /// Shows ShortName, falling back to Name, with the Frucht name as the summary.
        /// </summary>
        protected virtual void UpdateSelectableItem(SelectableItem item, Sorte s)
        {
            item.Data = s;
            item.Name = s.ShortName ?? s.Name;
            item.Summary = DataRetriever.GetFrucht(s.FruchtId)?.Name;
        }

        /// <summary>
        /// Uses &gt;=, so DbMaxValue itself is rejected. The per-hectare value is checked before
        /// the total.
        /// </summary>
        public virtual bool ValidateForSending()
        {
            if(Menge.MengeProHektar.Value >= DokumentationsForm.DbMaxValue)
            {
                SharedApp.Screen.ShowAlertMessage(Translate.ZuVielSaatgutAngegeben, Translate.BitteReduzierenSieDieMengeProHektarDesSaatguts);
                return false;
            }

            if(Menge.MengeGesamt.Value >= DokumentationsForm.DbMaxValue)
            {
                SharedApp.Screen.ShowAlertMessage(Translate.ZuVielSaatgutAngegeben, Translate.BitteReduzierenSieDieGesamtmengeDesSaatguts);
                return false;
            }

            return true;
        }
    }
}

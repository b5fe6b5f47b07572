/*
 * Form group for the harvested crop (Erntegut) and its quantity. Assigning Reference looks up the
 * Frucht, restores the quantity and then updates which quantity inputs are shown and how they are
 * labelled. Reading Reference builds an ErnteFruchtReference from the current state. The quantity
 * inputs are shown only when the Frucht has a harvest unit. ValidateForSending rejects quantities
 * that reach the database limit.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.Dokumentation
{
    public class ErntegutSelection: GroupItem
    {        
        public MengenInput Menge;
        public LabelItem FruchtItem;
        public Frucht Frucht;

        public ErntegutSelection() : base(Translate.Erntegut)
        {
            Menge = new MengenInput();

            FruchtItem = new LabelItem("") { Name = Translate.FruchtKeineFrucht, Icon = AppIcon.pflanzenbau_frucht_L };
            Add(FruchtItem);
        }

        /// <summary>
        /// Returns null when no Frucht is chosen. If the Frucht has no harvest unit, the quantity
        /// is sent as 0 and the unit id as "0".
        /// </summary>
        public ErnteFruchtReference Reference 
        {
            get
            {
                if (Frucht == null)
                    return null;

                return new ErnteFruchtReference
                {
                    FruchtId = Frucht.Id,    
                    MengeGesamt = Frucht.EinheitErnteHP==null?0:Menge.MengeGesamt.Value,
                    EinheitId = Frucht.EinheitErnteHP==null?"0":Frucht.EinheitErnteHP.Id                    
                };
            }
            set
            {
                // A null reference passes a null FruchtId to the lookup. If no Frucht is found,
                // the per-hectare quantity is reset to 0; otherwise the stored total quantity is
                // restored.
                Frucht = DataRetriever.GetFrucht(value?.FruchtId);
                
                if (Frucht == null)
                    Menge.MengeProHektar.Value = 0;
                else
                    Menge.MengeGesamt.Value = value.MengeGesamt;

                UpdateMengeVisibility();
                UpdateMengenBezeichner();
            }
        }

        private void UpdateMengenBezeichner()
        {
            if (Frucht == null)
            {
                FruchtItem.Name = Translate.FruchtKeineFrucht;
                Menge.Einheit = "";

                return;
            }

            FruchtItem.Name = Frucht.Name;
            Menge.Einheit = Frucht.EinheitErnteHP?.Name ?? "";
        }

        private void UpdateMengeVisibility()
        {
            if (Frucht != null && Frucht.EinheitErnteHP != null)
            { 
                // The IndexOf check keeps the two quantity inputs from being added twice on
                // repeated updates.
                if (IndexOf(Menge.MengeProHektar) == -1)
                {
                    Add(Menge.MengeProHektar);
                    Add(Menge.MengeGesamt);
                }
            }
            else
            {
                Remove(Menge.MengeGesamt);
                Remove(Menge.MengeProHektar);
            }
        }

        public bool ValidateForSending()
        {
            // Uses >=, so a value equal to DbMaxValue is rejected too. The total is checked before
            // the per-hectare value.
            if (Menge.MengeGesamt.Value >= DokumentationsForm.DbMaxValue)
            {
                SharedApp.Screen.ShowAlertMessage(Translate.ZuVielErntegutAngegeben, Translate.BitteReduzierenSieDieGesamtmengeDesErnteguts);
                return false;
            }

            if(Menge.MengeProHektar.Value >= DokumentationsForm.DbMaxValue)
            {
                SharedApp.Screen.ShowAlertMessage(Translate.ZuVielErntegutAngegeben, Translate.BitteReduzierenSieDieMengeProHektarDesErnteguts);
                return false;
            }

            return true;
        }
    }
}

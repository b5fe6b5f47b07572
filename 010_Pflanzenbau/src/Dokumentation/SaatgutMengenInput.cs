/*
 * Seed quantity input that, with AussaatKoernerProQm enabled, links thousand-kernel weight,
 * kernels per square metre and germination rate to the quantity per hectare. Editing any of the
 * three recomputes MengeProHektar, and editing the quantity recomputes kernels per square metre.
 * Handlers are detached during these writes to avoid feedback loops. Without the feature, the
 * three items stay null.
 */
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase.Data;

using Pflanzenbau.Data;
using Pflanzenbau.Util;

namespace Pflanzenbau.Dokumentation
{
   public class SaatgutMengenInput : MengenInput
   {
      public DoubleEntryItem TkgItem;
      public DoubleEntryItem SaatStaerkeItem;
      public DoubleEntryItem KeimfaehigkeitItem;

      public double Keimfaehigkeit
      {
         get
         {
            // A value of 0 or below counts as 100, so an empty field means full germination.
            if (KeimfaehigkeitItem.Value > 0)
               return KeimfaehigkeitItem.Value;
            else
               return 100;
         }
      }

      public SaatgutMengenInput()
      {
            if (DataRetriever.ManagementData.Features.Contains(Pflanzenbau.Data.PflanzenbauFeature.AussaatKoernerProQm))
            {
                TkgItem = new DoubleEntryItem(Translate.TKG);
                TkgItem.ValueChanged += TkgChanged;

                SaatStaerkeItem = new DoubleEntryItem(Translate.KoernerJeQm);
                SaatStaerkeItem.ValueChanged += CalculateMengeProHa;

                KeimfaehigkeitItem = new DoubleEntryItem(Translate.Keimfaehigkeit) { LowerBound = 0, UpperBound = 100 };
                KeimfaehigkeitItem.ValueChanged += CalculateMengeProHa;

                Changed += MengeChanged;
            }
        }

      public void TkgChanged()
      {
         MengeProHektar.Value = SaatStaerkeItem.Value * TkgItem.Value / Keimfaehigkeit;
      }

      public void CalculateMengeProHa()
      {
         // Detaching MengeChanged keeps this write to MengeProHektar from feeding back into the
         // kernel count.
         Changed -= MengeChanged;

         // For example, TKG 40, 300 kernels and 95 germination give 40 * 300 / 95 ≈ 126.3.
         MengeProHektar.Value = TkgItem.Value * SaatStaerkeItem.Value / Keimfaehigkeit;

         Changed += MengeChanged;
      }

      void MengeChanged()
      {
         // A TKG of zero would divide by zero, so the kernel count is then left unchanged.
         if (TkgItem.Value > 0)
         {
            SaatStaerkeItem.ValueChanged -= CalculateMengeProHa;
            // Reverses the formula, so 126.3 / 40 * 95 ≈ 300. CalculateMengeProHa is detached to
            // avoid a loop.
            SaatStaerkeItem.Value = (MengeProHektar.Value / TkgItem.Value) * Keimfaehigkeit;
            SaatStaerkeItem.ValueChanged += CalculateMengeProHa;
         }
      }
   }
}

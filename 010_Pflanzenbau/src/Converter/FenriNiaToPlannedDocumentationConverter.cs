/*
 * Turns a planned documentation JSON token into a Taetigkeit. Notes are added to its remark where
 * a field's planned amount or area departs from the plan as a whole. Convert builds the activity
 * with the master-data converter, then AddProportions compares each seed proportion with the
 * summed seed supplies and each other proportion with the summed other supplies. It also checks
 * the first product's proportions for harvest amounts. Finally, newlines at both ends of the
 * remark are trimmed. Proportions whose field is not in the field list produce no note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau.Converter
{
  public class FenriNiaToPlannedDocumentationConverter
  {
    public static Taetigkeit Convert(JToken plannedDocumentation, List<Schlag> schlaege = null)
    {
      // Without a list, the current fields are loaded on each call.
      if (schlaege == null)
      {
        schlaege = DataRetriever.GetCurrentSchläge();
      }

      Taetigkeit taetigkeit = FenriNiaToStammdatenConverter.ConvertTaetigkeit(plannedDocumentation);

      AddProportions(taetigkeit, plannedDocumentation, schlaege);
      TrimNewlinesInComment(taetigkeit);

      return taetigkeit;
    }

    private static void AddProportions(Taetigkeit taetigkeit, JToken plannedDocumentation, List<Schlag> schlaege)
    {
      var supplyProportions = plannedDocumentation["supplyProportions"] as JArray;
      // Proportions mark seed as "Seed", while supplies use "SEED". Each split is exact and
      // case-sensitive, so every entry falls into exactly one group.
      IEnumerable<JToken> seedProportions = supplyProportions.Where(p => p.Value<string>("supplyType") == "Seed");
      IEnumerable<JToken> suppliesProportions = supplyProportions.Where(p => p.Value<string>("supplyType") != "Seed");

      var supplies = plannedDocumentation["supplies"] as JArray;
      List<JToken> seeds = supplies.Where(s => s.Value<string>("supplyType") == "SEED").ToList();
      List<JToken> otherSupplies = supplies.Where(s => s.Value<string>("supplyType") != "SEED").ToList();

      // The summed amount per area of all seed supplies is the expected value that each seed
      // proportion is compared with.
      SumUpSupplies(seeds, out double expectedSeedAmount, out string seedUnitName);
      foreach (JToken proportion in seedProportions)
      {
        string fieldId = proportion.Value<string>("id");
        double area = proportion.Value<double>("area");
        double amountPerArea = proportion.Value<double?>("amountPerArea") ?? 0;
        // A note is added when the field's amount differs from the expected sum by more than 0.01,
        // or when the field's area is not fully worked. For example, 150 against 150.005 passes,
        // but 150 against 149.9 does not. A missing amountPerArea counts as 0.
        if (Math.Abs(expectedSeedAmount - amountPerArea) > 0.01 || !IsWholeAreaUsed(taetigkeit, fieldId, area))
        {
          Schlag schlag = schlaege.FirstOrDefault(f => f.Id == fieldId);
          if (schlag != null)
          {
            // Each note starts with a newline so notes stay on separate lines.
            // TrimNewlinesInComment later removes the newline at the start.
            taetigkeit.Template.Bemerkung += "\n" + string.Format(Translate.NoteTextSeedAmountProportions, amountPerArea, seedUnitName, area, schlag.Name);
          }
        }
      }

      SumUpSupplies(otherSupplies, out double expectedAmount, out string unitName);
      foreach (JToken proportion in suppliesProportions)
      {
        string fieldId = proportion.Value<string>("id");
        double area = proportion.Value<double>("area");
        double amountPerArea = proportion.Value<double?>("amountPerArea") ?? 0;
        if (Math.Abs(expectedAmount - amountPerArea) > 0.01 || !IsWholeAreaUsed(taetigkeit, fieldId, area))
        {
          Schlag schlag = schlaege.FirstOrDefault(f => f.Id == fieldId);
          if (schlag != null)
          {
            taetigkeit.Template.Bemerkung += "\n" + string.Format(Translate.NoteTextSupplyAmountProprtion, amountPerArea, unitName, area, schlag.Name);
          }
        }
      }

      JArray products = plannedDocumentation["products"] as JArray;
      if (products.Any())
      {
        // Only the first product is examined, and its unit is translated for the note.
        foreach (JToken proportion in products.First()["proportions"] as JArray)
        {
          string fieldId = proportion.Value<string>("id");
          Schlag schlag = schlaege.FirstOrDefault(f => f.Id == fieldId);
          if (schlag != null)
          {
            double area = proportion.Value<double>("area");
            double amount = proportion.Value<double>("amount");
            // A positive harvest amount always gives an amount note, whatever the area. Otherwise
            // a note is added only when the field's area is not fully worked.
            if (amount > 0)
            {
              string unit = BrabeTia.LanguageTranslation.Translate(products.First().Value<string>("unit"));
              taetigkeit.Template.Bemerkung += string.Format(Translate.NoteTextHarvestAmountProportion, amount, unit, area, schlag.Name);
            }
            else if (!IsWholeAreaUsed(taetigkeit, fieldId, area))
            {
              taetigkeit.Template.Bemerkung += string.Format(Translate.NoteTextHarvestProportion, area, schlag.Name);
            }
          }
        }
      }
    }

    /// <summary>
    /// ValueUnitAdder totals the amounts per area together with their units. When the adder ends up
    /// with no unit, the unit name is empty.
    /// </summary>
    private static void SumUpSupplies(List<JToken> supplies, out double amountPerArea, out string unitName)
    {
      var valueUnitAdder = new ValueUnitAdder();
      foreach (var supply in supplies)
      {
        valueUnitAdder.Add(supply.Value<double>("amountPerArea"), supply.Value<string>("unit"));
      }

      amountPerArea = valueUnitAdder.Value;
      unitName = valueUnitAdder.Unit?.Name ?? "";
    }

    private static bool IsWholeAreaUsed(Taetigkeit taetigkeit, string fieldId, double area)
    {
      // A field the activity does not reference never counts as fully worked, so its proportion
      // always produces a note.
      SchlagReference schlagReference = taetigkeit.Template.Schlaege.FirstOrDefault(f => f.SchlagId == fieldId);
      if (schlagReference == null)
      {
        return false;
      }
      // The proportion covers the whole field when its area is within 0.01 ha of the worked area.
      // For example, 12.004 against 12.0 counts as whole, while 11.5 against 12.0 does not.
      return Math.Abs(area - schlagReference.BearbeitungsFlaecheInHa) < 0.01;
    }

    private static void TrimNewlinesInComment(Taetigkeit taetigkeit)
    {
      // Only newlines at the ends are removed, such as the one before the first note. Newlines
      // between notes stay.
      taetigkeit.Template.Bemerkung = taetigkeit.Template.Bemerkung.Trim('\n');
    }
  }
}

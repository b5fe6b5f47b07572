/*
 * Holds an area in hectares as a resource input. CreateUI builds a non-negative entry item shown
 * with two decimals and passes its changes on to ValueChanged. Value reads and writes through that
 * item, so CreateUI must run before Value, LoadFromReference or SaveToReference are used. Loading
 * and saving copy the area between the item and a machine or person reference, and any other
 * reference type throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.Dokumentation
{
	public class ArealRessource : UnitRessource
	{
		public DoubleEntryItem item;
		/// <summary>
		/// When true, saving also writes the area as the reference's Leistungswert.
		/// </summary>
		bool isMainLeistungseinheit = false;

		public ArealRessource()
		{
		}

		public bool IsMainLeistungseinheit
		{
			get { return isMainLeistungseinheit; }
			set { isMainLeistungseinheit = value; }
		}

		public override FormItem CreateUI()
		{
			item = new DoubleEntryItem(Translate.Fläche + " (" + Translate.ha + ")")
			{
				NumberOfDisplayedDecimals = 2,
                LowerBound = 0
			};
			item.ValueChanged += delegate { ValueChanged.Invoke(); };

			return item;
		}

		public override void LoadFromReference(ResourceReference reference)
		{
			if (reference is MaschineReference)
			{
				// A reference without an area loads as 0 through GetValueOrDefault.
				item.Value = (reference as MaschineReference).FlaecheInHa.GetValueOrDefault();
			}
			else if (reference is PersonReference)
			{
				item.Value = (reference as PersonReference).FlaecheInHa.GetValueOrDefault();
			}
			else
				throw new NotImplementedException();
		}

		public override	void SaveToReference(ResourceReference reference)
		{
			if (reference is MaschineReference)
			{
				var machine = reference as MaschineReference;
				machine.FlaecheInHa = Value;

				if (IsMainLeistungseinheit)
				{
					machine.Leistungswert = Value;
				}			
			}
			else if (reference is PersonReference)
			{
				var person = reference as PersonReference;
				person.FlaecheInHa = Value;

				if (IsMainLeistungseinheit)
				{
					person.Leistungswert = Value;
				}
			}
			else
				throw new NotImplementedException();
		}

		public override string Summary
		{
			// Formats the current item value with the hectare formatter and appends the unit.
			get { return DomainValue.FormatHektar(Value) + " " + Translate.ha; }
		}

		public override double Value
		{
			get
			{
				return item.Value;
			}
			set
			{
				item.Value = value;
			}
		}
	}
}

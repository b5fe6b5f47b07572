/*
 * Edit form for the worked area of one Schlag. A DoubleEntryItem starts at the field's full
 * Flaeche, and buttons set it to 100, 75, 50 or 25 percent. Each value change refreshes the
 * hectare summary and raises FlächeChanged, and SchlagReference pairs the field id with the
 * entered area. A navigation action is added only for fields with a boundary, and the editable
 * base saves and restores the area value.
 */
using System;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine.Storage;
using static System.FormattableString;
using Pflanzenbau.Data;
using ManagementBase;

namespace Pflanzenbau
{
	public class SchlagItem : ResourceItemForm
	{
		public DoubleEntryItem FlächeHa;

		double initialArea;

		public Schlag Schlag => Data as Schlag;

		public event Action FlächeChanged = () => { };

		public SchlagItem(Schlag schlag) : base(schlag.NameText())
		{
			Icon = AppIcon.pflanzenbau_field_L;
			LongSummary = true;
			Data = schlag;
			AddFlächeEntry();
			UpdateSummary();
			AddNavigationToField();
		}

		#region Item Functionality

		public bool Update(object data)
		{
			var schlag = data as Schlag;
			Name = schlag.NameText();
			Data = schlag;
			UpdateSummary();
			// This method returns false on every call.
			return false;
		}

		public SchlagReference SchlagReference => new SchlagReference { SchlagId = Schlag.Id, BearbeitungsFlaecheInHa = FlächeHa.Value };
		#endregion

		#region Form Building

		void AddFlächeEntry()
		{
			FlächeHa = new DoubleEntryItem(Translate.bearbeitet + " (" + Translate.ha + ")", Schlag.Flaeche) { NumberOfDisplayedDecimals = 2, LowerBound = 0 };
			FlächeHa.ValueChanged += () => { UpdateSummary(); FlächeChanged(); };
			AddHeadline(Translate.Fläche);
			Add(FlächeHa);
			AddHeadline(Translate.Direktwahl);
			AddPercentButton(1);
			AddPercentButton(0.75);
			AddPercentButton(0.50);
			AddPercentButton(0.25);
		}

		void AddPercentButton(double percentFactor)
		{
			// For Flaeche 4 and factor 0.75, the label shows "75%" followed by the FormatHektar
			// text of 3. Invariant keeps the percent formatting culture-independent.
			var item = new ButtonItem(Invariant($"{100 * percentFactor:0}% ({DomainValue.FormatHektar(Schlag.Flaeche * percentFactor)} {Translate.ha})"));
			item.Tapped += () =>
			{
				FlächeHa.Value = Schlag.Flaeche * percentFactor;
				// The first action item is tapped right after the value is set. First throws if
				// there are no action items.
				FormActionItems.First().Tapped();
			};
			Add(item);
		}

		void UpdateSummary() => Summary = DomainValue.FormatHektar(FlächeHa.Value) + " " + Translate.ha;

		void AddNavigationToField()
		{
			var schlaegeMitGrenze = DataRetriever.GetCurrentSchlägeWithGrenze();

			// Navigation needs both conditions: the field must be among the current fields with a
			// boundary, and Schlaggrenze must be non-null.
			if (!schlaegeMitGrenze.Contains(Schlag)) return;

			if (Schlag.Schlaggrenze() == null) return;

			FormActionItems.Add(new LaunchNavigationItem(ManagementBase.Translate.NavigationZumSchlag){
				Location =  Schlag.Schlaggrenze().MapBox.Center,
				PinLabel = Schlag.Name + ", " + Schlag.Nummer });
		}
		#endregion

		public override string BackButtonText => BrabeTia.Translate.Abbrechen;

		#region override Editable behaviour

		protected override void SaveInitialValues() => initialArea = FlächeHa.Value;
		protected override void RestoreInitialValues() => FlächeHa.Value = initialArea;

		#endregion
	}
}

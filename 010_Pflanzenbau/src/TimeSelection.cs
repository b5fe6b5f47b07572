/*
 * Provides a period picker: a from/to date editor, a fixed entry that tracks it, and rolling
 * presets of 7 and 14 days and 1, 3 and 6 months. Editing either date rewrites the fixed entry and
 * selects it. If that entry was already selected, BenutzerZeitraumChanged reports the new period,
 * because the selection itself does not change.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using System.Linq;

namespace Pflanzenbau
{
	public class TimeSelection : SingleSelectionItem
	{
		public event ZeitraumDelegate BenutzerZeitraumChanged = (TimePeriod a, bool b) => { };

		DoubleDateItem doubleDateItem;
		TimePeriodItem staticTimePeriod;

		public TimeSelection() : base(Translate.Zeitraum, new List<SelectableItem>())
		{
			LongSummary = true;

			doubleDateItem = new DoubleDateItem(Translate.Von, DateTime.Now.AddDays(-3), Translate.Bis, DateTime.Now);
			staticTimePeriod = new TimePeriodItem(doubleDateItem.LeftDate, doubleDateItem.RightDate);

			Add(doubleDateItem);
			Add(staticTimePeriod);
			Add(new HeadlineItem(""));
			Add(new TimePeriodItem(0, 7));
			Add(new TimePeriodItem(0, 14));
			Add(new TimePeriodItem(1, 0));
			Add(new TimePeriodItem(3, 0));
			Add(new TimePeriodItem(6, 0));

			CustomSummary += CreateSummary;
			// Picks the third selectable entry in list order as the starting choice.
			CurrentSelection = this.OfType<SelectableItem>().ToList()[2];

			doubleDateItem.RightDateValueChanged += OnDateChanged;
			doubleDateItem.LeftDateValueChanged += OnDateChanged;
		}

		public TimePeriod Current
		{
			get { return (CurrentSelection as TimePeriodItem).Value; }
			// Writes the later bound into the right date and the earlier bound into the left date.
			set
			{
				doubleDateItem.RightDate = value.Start.Date;
				doubleDateItem.LeftDate = value.End.Date;
			}
		}

		string CreateSummary(SelectableItem item)
		{
			return (item as TimePeriodItem).Value.ToString();
		}
		
		void OnDateChanged()
		{
			staticTimePeriod.Name = string.Format(Translate.XTage, Math.Abs(Math.Round((doubleDateItem.RightDate - doubleDateItem.LeftDate).TotalDays)));

			var duration = doubleDateItem.RightDate - doubleDateItem.LeftDate;
			// The new period ends at the right date and reaches back to the left date.
			staticTimePeriod.Value = new TimePeriod(duration, doubleDateItem.RightDate);

			// Switching to the fixed entry goes through the normal selection change; when it is
			// already chosen, the summary and event are updated by hand instead.
			if (CurrentSelection != staticTimePeriod)
				CurrentSelection = staticTimePeriod;
			else
			{
				Summary = CreateSummary(staticTimePeriod);
				BenutzerZeitraumChanged(staticTimePeriod.Value, staticTimePeriod == CurrentSelection);
			}
		}
	}
}

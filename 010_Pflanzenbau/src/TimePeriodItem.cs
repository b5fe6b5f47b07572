/*
 * Holds a TimePeriod in the item's Data and labels the entry with its length in months or days.
 */
using System;
using BrabeTia;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
	public class TimePeriodItem : SelectableItem
	{
		public new TimePeriod Value
		{
			get { return this.Data as TimePeriod; }
			// Null assignments are ignored, so the item keeps its last period.
			set { if (value != null) Data = value; }
		}

		public TimePeriodItem(int monate, int tage) : base(monate != 0 ? string.Format(Translate.XMonate, monate) : string.Format(Translate.XTage, tage), SelectionStyle.Multiselect)
		{
			// A month counts as 31 days, so 1 month is 31 days and 3 months is 93.
			var duration = TimeSpan.FromDays(tage) + TimeSpan.FromDays(monate * 31);
			Data = new TimePeriod(duration);
		}

		public TimePeriodItem(DateTime startzeit, DateTime endzeit) : base(string.Format(Translate.XTage, Math.Abs(Math.Round((endzeit - startzeit).TotalDays))), SelectionStyle.Multiselect)
		{
			// The period is fixed at endzeit and reaches back to startzeit.
			Data = new TimePeriod(endzeit - startzeit, endzeit);
		}
	}
}

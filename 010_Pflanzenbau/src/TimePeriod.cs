/*
 * Describes a span reaching back Duration from a start point that is either fixed or, when none is
 * given, the current time at each read. Start is the later end; End is Start minus Duration.
 */
using System;
namespace Pflanzenbau
{
	public class TimePeriod
	{
		readonly DateTime? startTime;

		public TimePeriod(TimeSpan duration, DateTime? staticStartTime = null)
		{
			startTime = staticStartTime;
			Duration = duration;
		}

		public TimeSpan Duration { get; private set;}
		public DateTime Start
		{
			// A dynamic period moves with the clock, so repeated reads can give different bounds.
			get { return startTime ?? DateTime.Now; }
		}

		public DateTime End
		{
			get { return Start - Duration; }
		}

		public bool IsDynamic
		{
			get { return startTime == null; }
		}

		public bool IsStatic
		{
			get { return startTime != null; }
		}

		public bool Includes(DateTime date)
		{
			// Both bounds are inclusive; start 30 April with 7 days covers 23 April to 30 April.
			return date <= Start && date >= End;
		}

		public override string ToString()
		{
			var start = Start - Duration;
			var end = Start;

			return start.ToString("d") + " - " + end.ToString("d") + " (" + string.Format(Translate.XTage, Math.Abs(Math.Round((end - start).TotalDays))) + ")";
		}
	}
}

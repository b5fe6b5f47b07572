/*
 * Gives local times a set number of days, seconds or minutes before now, and tests a nullable time
 * against now with an age window.
 */
using System;
namespace Pflanzenbau.Util
{
	public static class DateHelper
	{
		public static DateTime DaysAgo(int days)
		{
			return DateTime.Now - TimeSpan.FromDays(days);
		}

		public static DateTime SecondsAgo(int seconds)
		{
			return DateTime.Now - TimeSpan.FromSeconds(seconds);
		}

		public static DateTime MinutesAgo(int minutes)
		{
			return DateTime.Now - TimeSpan.FromMinutes(minutes);
		}

		/// <summary>
		/// A null date makes the lifted sum null, and any comparison with null is false. So this
		/// method and IsOlderThan both return false for null, and also when date plus timespan
		/// equals now exactly.
		/// </summary>
		public static bool IsNotOlderThan(DateTime? date, TimeSpan timespan)
		{
			return (date + timespan) > DateTime.Now;
		}

		public static bool IsOlderThan(DateTime? date, TimeSpan timespan)
		{
			return (date + timespan) < DateTime.Now;
		}
	}
}

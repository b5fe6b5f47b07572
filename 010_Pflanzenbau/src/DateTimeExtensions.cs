using System;

namespace Pflanzenbau
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// How long ago the time was, e.g. "vor 5 Min."; older than a day gives the date, MinValue
        /// (never) its own text.
        /// </summary>
        public static string ToPastTimeString(this DateTime date)
        {
            if (date == DateTime.MinValue)
                return Translate.Nie;
            var ago = DateTime.Now - date;
            if (ago.TotalMinutes < 1)
                return Translate.GeradeEben;
            if (ago.TotalHours < 1)
                return Translate.Format(Translate.VorMinuten, (int)ago.TotalMinutes);
            if (ago.TotalDays < 1)
                return Translate.Format(Translate.VorStunden, (int)ago.TotalHours);
            return Translate.Format(Translate.AmDatum, date);
        }
    }
}

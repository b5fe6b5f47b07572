/*
 * Formats doubles as text with at most a fixed number of decimal places, for hectares, units and
 * hours.
 */
using System;

namespace Pflanzenbau
{
    public static class DomainValue
    {
        public const int HektarDecimalPlaces = 2;
        public const int EinheitDecimalPlaces = 2;

        public static string FormatDouble(double value, int numberOfDecimalPlaces)
        {
            // Two places builds "{0:0.##}", so 3.456 gives "3.46" and 3.0 gives "3". The current
            // culture's decimal separator is used.
            return string.Format("{0:0." + new String('#', numberOfDecimalPlaces) + "}", value);
        }

        public static string FormatHektar(double value)
        {
            return FormatDouble(value, HektarDecimalPlaces);
        }

        public static string FormatEinheit(this double value)
        {
            return FormatDouble(value, EinheitDecimalPlaces);
        }
        public static string FormatHours(double value)
        {
            return FormatDouble(value, 2);
        }
    }
}

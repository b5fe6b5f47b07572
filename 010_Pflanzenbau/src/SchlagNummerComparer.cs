/*
 * Orders field numbers such as "4-2" and "4-10" by comparing each dash-separated part numerically.
 * Numbers built only of digits and dashes sort before other text, other text sorts by ordinal
 * comparison, and null values sort last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    /// <summary>
    /// Sorts Schläge:
    /// - usually using their starting digits, e.g 
    /// 4-1
    /// 4-2
    /// 4-3
    /// 4-4
    /// 4-5
    /// 4-10
    ///
    /// </summary>
    public class SchlagNummerComparer : IComparer<string>
    {
        private const char separator = '-';
        private char[] separatorArray = {separator};

        public int Compare(string a, string b)
        {
            if (a == null)
                return b == null ? 0 : 1;
            if (b == null)
                // so that List.Sort handles NULLs okay
                return -1;
            var aValues = a.Split(separatorArray);
            var bValues = b.Split(separatorArray);

            var aIsOnlyDigit = IsOnlyDigit(a);
            var bIsOnlyDigit = IsOnlyDigit(b);

            // If either string holds a character other than a digit or dash, that string sorts
            // after any pure number.
            if (!aIsOnlyDigit && !bIsOnlyDigit)
                return string.Compare(a, b, StringComparison.Ordinal);
            if (!aIsOnlyDigit)
                return 1;
            if (!bIsOnlyDigit)
                return -1;


            for (var i = 0; i < aValues.Length; i++)
            {
                // Once b has run out of parts, a has more parts and sorts after it.
                if (i >= bValues.Length)
                    // a > b
                    return 1;

                var aS = aValues[i];
                var bS = bValues[i];

                // Left-padding the shorter part with zeros makes the ordinal comparison numeric:
                // "2" versus "10" becomes "02" versus "10", so "4-2" sorts before "4-10".
                var offset = aS.Length - bS.Length;
                if (offset < 0)
                    // bS is verified as the larger string:
                    aS = new string('0', -offset) + aS;
                else if (offset > 0)
                    bS = new string('0', offset) + bS;

                var compare = string.Compare(aS, bS, StringComparison.Ordinal);
                if (compare == 0)
                    // we add the original values so that "01-00 < 1-00" and "01 < 1".
                    compare = string.Compare(aValues[i], bValues[i], StringComparison.Ordinal);
                if (compare != 0)
                    return compare;
            }

            // All shared parts are equal and a has fewer, so "4" sorts before "4-1".
            if (aValues.Length < bValues.Length)
            {
                return -1;
            }

            return 0;
        }

        private bool IsOnlyDigit(string value)
        {
            // An empty string passes this check, because All returns true for an empty sequence.
            return value.All(c => char.IsDigit(c) || c == separator);
        }
    }
}

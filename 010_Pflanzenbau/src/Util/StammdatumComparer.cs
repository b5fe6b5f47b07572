/*
 * An equality comparer for Stammdatum records that treats two records as equal when their UUIDs
 * match.
 */
using System.Collections.Generic;
using Pflanzenbau.Data;

namespace Pflanzenbau.Util
{
    public class StammdatumComparer<T>: IEqualityComparer<T>
    where T: Stammdatum
    {
        #region IEqualityComparer implementation

        public bool Equals(T s1, T s2)
        {
            // A null UUID never equals anything, not even the same record. Such records hash to 0.
            if (s1.UUID == null)
                return false;
            return s1.UUID == s2.UUID;
        }

        public int GetHashCode(T obj)
        {
            return obj.UUID?.GetHashCode() ?? 0;
        } 
        #endregion
	}
}

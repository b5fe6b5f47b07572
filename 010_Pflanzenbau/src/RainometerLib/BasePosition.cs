/*
 * Holds a serializable geographic position whose coordinates are fixed at construction, with an
 * optional street and city.
 */
using System;

namespace RainometerLib
{
	[Serializable]
	public class BasePosition
	{
		public Double Latitude { get; private set; }

		public Double Longitude { get; private set; }

		public String City { get; set; }

		public String Street { get; set; }

		public BasePosition (double latitude, double longitude)
		{
			this.Latitude = latitude;
			this.Longitude = longitude;
		}

		public override string ToString()
		{
			// Joins whichever address parts are set: both give "Street, City", either alone gives
			// that part, and neither gives an empty string.
			if (string.IsNullOrEmpty(Street) && string.IsNullOrEmpty(City))
			{
				return "";
			}
			string result = "";
			if (!string.IsNullOrEmpty(Street))
			{
				result = Street;
			}
			if (!string.IsNullOrEmpty(City))
			{
				if (!string.IsNullOrEmpty(result))
				{
					result = result + ", " + City;
				}
				else
				{
					result = City;
				}
			}
			return result;
		}
	}
}

/*
 * Stores coordinates fixed at construction plus an optional, settable street and city, and formats
 * the address part as text.
 */
using System;

namespace RainometerLib
{
    [Serializable]
    public class BasePosition
    {
        public BasePosition(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude
        {
            get;
            private set;
        }

        public double Longitude
        {
            get;
            private set;
        }

        public string City
        {
            get;
            set;
        }

        public string Street
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Joins the non-empty parts with ", " and skips null or empty ones, so Street "Main
            // St" with City "Berlin" gives "Main St, Berlin", City alone gives "Berlin", and
            // neither gives ""; the coordinates never appear.
            if (string.IsNullOrEmpty(Street) && string.IsNullOrEmpty(City))
                return "";
            else
            {
                string result = "";
                if (!string.IsNullOrEmpty(Street))
                    result = Street;
                if (!string.IsNullOrEmpty(City))
                {
                    if (!string.IsNullOrEmpty(result))
                        result += ", " + City;
                    else
                        result = City;
                }
                return result;
            }
        }
    }
}

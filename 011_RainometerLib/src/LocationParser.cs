/*
 * Reads geocoding JSON in two directions, logging any parse failure to the console instead of
 * throwing. ParseLocationData writes street and city onto the given position from the first
 * result's address components. ParseAddressData builds a new position from the first result's
 * geometry, or returns null on empty input or failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace RainometerLib
{
    public static class LocationParser
    {
        public static SimplePosition ParseLocationData(JObject json, SimplePosition position)
        {
            if (json == null || !json.HasValues)
                return position;

            var street = string.Empty;
            var city = string.Empty;

            try
            {
                // A missing "results" key or an empty results array throws here and is caught
                // below, so the position comes back unchanged.
                var address_data = json["results"][0]["address_components"];

				// Street is assigned before city; without a "route" component the street stays empty.
				street = position.Street = address_data.FirstOrDefault (c => c ["types"].Any (t => t.ToString ().Equals ("route"))) ?["short_name"].ToString () ?? string.Empty;
                // First throws when no component has the "locality" type; the street already set
                // stays, and the city is left as before.
                city = position.City = address_data.First(c => c["types"].Any(t => t.ToString().Equals("locality")))["short_name"].ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error while parsing location data: " + e.Message);
            }

            return position;
		}

		public static SimplePosition ParseAddressData(string data)
		{
			if (string.IsNullOrEmpty (data))
				return null;
			
			try 
			{
				JObject json = JObject.Parse (data);
				var coordinate = json ["results" ][0]["geometry"];
				JObject coordinate_data = JObject.Parse(coordinate.ToString());

				var latitude = coordinate_data["location"]["lat"];
				var longitude = coordinate_data["location"]["lng"];

				return new SimplePosition(Convert.ToDouble(latitude.ToString()),Convert.ToDouble(longitude.ToString()));
			} 
			catch (Exception e) 
			{
				Console.WriteLine ("Error while parsing address data: " + e.Message);
				return null;
			}
		}
    }
}

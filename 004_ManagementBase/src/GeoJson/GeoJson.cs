/*
 * Maps GeoJSON text onto plain classes with Newtonsoft.Json. A feature's geometry is read through
 * a read-only converter: it loads the JSON object, checks its "type" string, creates a point,
 * polygon or base instance, and then fills that instance from the same JSON. Because CanWrite is
 * false, writing uses the serializer's default handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ManagementBase.GeoJson
{
	public class GeoJsonPoint : GeoJsonBase
	{
		public double[] coordinates;
	}

	public class GeoJsonPolygon : GeoJsonBase
	{
		/// <summary>
		/// Array of rings, each ring an array of positions, each position an array of coordinates.
		/// </summary>
		public double[][][] coordinates;
	}

	internal class GeoJsonConverter : JsonConverter
	{
		public override bool CanWrite
		{
			get
			{
				return false;
			}
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotImplementedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			GeoJsonBase result = null;
			JObject jo = JObject.Load(reader);
			switch (jo["type"].Value<string>())
			{
				case "Point":
					result = new GeoJsonPoint();
					break;
				case "Polygon":
					result = new GeoJsonPolygon();
					break;
				// Any other type keeps only its type string and no coordinates.
				default:
					result = new GeoJsonBase();
					break;
			}
			// Populate fills the concrete instance chosen above. The buffered JObject is read
			// again because the original reader has already been consumed.
			serializer.Populate(jo.CreateReader(), result);
			return result;
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(GeoJsonBase);
		}
	}

	public class GeoJsonFeature : GeoJsonBase
	{
		[JsonConverter(typeof(GeoJsonConverter))]
		public GeoJsonBase geometry;
		public Dictionary<string, object> properties;
	}

	public class GeoJsonBase
	{
		public string type;
	}

	public class GeoJsonFeatureCollection : GeoJsonBase
	{
		public List<GeoJsonFeature> features;
	}
}

/*
 * Provides a Json.NET converter that rounds double values to a fixed number of decimals when
 * writing, together with the small types whose Precision picks that number.
 */
using System;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	internal class PArea : IPrecisionType
	{
		public int Precision
		{
			get { return 4; }
		}
	}

	internal class PCurrency : IPrecisionType
	{
		public int Precision
		{
			get { return 2; }
		}
	}

	internal class P2 : IPrecisionType
	{
		public int Precision
		{
			get { return 2; }
		}
	}

	internal class P5 : IPrecisionType
	{
		public int Precision
		{
			get { return 5; }
		}
	}

	/// <summary>
	/// The precision comes from a new P created in the constructor and stays fixed for the
	/// converter's lifetime.
	/// </summary>
	internal class DoubleConverter<P> : JsonConverter where P : IPrecisionType, new()
	{
		private int precision = 0;

		public DoubleConverter()
		{
			IPrecisionType precisionType = new P();
			precision = precisionType.Precision;
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(double).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Returning false makes Json.NET read these values with its default handling, so ReadJson
		/// is not reached.
		/// </summary>
		public override bool CanRead
		{
			get { return false; }
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Scales by 10^precision, adds 0.5 with the sign of d and truncates, so halves round away
		/// from zero: 0.125 at precision 2 gives 12.5 + 0.5 = 13, then 0.13; -0.125 gives -12.5 -
		/// 0.5 = -13, then -0.13.
		/// </summary>
		private double roundAwayFromZero(double d, int precision)
		{
			double offset = 0.5;
			if (d < 0.0)
				offset = -0.5;

			double result = d;
			result *= Math.Pow(10.0, precision);
			result = Math.Truncate(result + offset);
			result /= Math.Pow(10.0, precision);
			return result;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			double number = Convert.ToDouble(value);
			number = roundAwayFromZero(number, precision);
			writer.WriteValue(number);
		}
	}
}

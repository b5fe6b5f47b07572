/*
 * A Json.NET converter that rounds doubles half away from zero to a fixed number of decimals when
 * writing. The type argument supplies the digit count through an IPrecisionType class such as
 * PArea (4) or P5 (5). Reading is left to the default deserializer.
 */
using System;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
    class PArea : IPrecisionType
    {
        public int Precision => 4;
    }

    class PCurrency : IPrecisionType
    {
        public int Precision => 2;
    }

    class P2 : IPrecisionType
    {
        public int Precision => 2;
    }

    class P5 : IPrecisionType
    {
        public int Precision => 5;
    }

    internal class DoubleConverter<P> : JsonConverter where P : IPrecisionType, new()
    {
        int precision = 0;

        public DoubleConverter()
        {
            // The precision is read once per converter instance, from a fresh instance of the type
            // argument.
            IPrecisionType p = new P();
            precision = p.Precision;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(double).IsAssignableFrom(objectType);
        }

        public override bool CanRead
        {
            get
            {
                // Returning false makes Json.NET deserialize these properties itself, so it never
                // calls ReadJson.
                return false;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        private double roundAwayFromZero(double d, int precision)
        {
            var midpointRounding = 0.5;
            if (d < 0)
                midpointRounding = -0.5;
            double valMult = d;
            valMult *= Math.Pow(10, precision);
            // Adding ±0.5 and then truncating toward zero with the long cast rounds halves away
            // from zero. With precision 2, 0.125 becomes 12.5, then 13, then 0.13, and -0.125
            // becomes -12.5, then -13, then -0.13.
            valMult = (long)(valMult + midpointRounding);
            valMult /= Math.Pow(10, precision);
            return valMult;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            double d = Convert.ToDouble(value);
            d = roundAwayFromZero(d, precision);
            writer.WriteValue(d);
        }
    }
}

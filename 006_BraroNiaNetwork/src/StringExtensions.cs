using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace BraroNia.Network
{
    public static class StringExtensions
    {
        public static T JsonConvertTo<T>(this string json) => JsonConvert.DeserializeObject<T>(json);

        /// <summary>Accepts the id bare or as a JSON string.</summary>
        public static Guid ToGuid(this string value) => Guid.Parse(value.Trim().Trim('"'));

        public static int ToInt32(this string value) => int.Parse(value.Trim(), CultureInfo.InvariantCulture);

        /// <summary>MD5 of the UTF-8 bytes as lower-case hex.</summary>
        public static string GetMD5ChecksumHex(this string value) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(value)));
    }
}

// Replacement of PerpetualEngine's small extension methods as far as this project calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PerpetualEngine
{
	public static class EnumerableExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
				action(item);
		}

		public static bool IsEmpty<T>(this IEnumerable<T> items) => !items.Any();
	}

	public static class StringExtensions
	{
		/// <summary>Parses the name of an enum member; throws for any other text.</summary>
		public static T ToEnum<T>(this string value) where T : struct, Enum => Enum.Parse<T>(value);

		/// <summary>The text cut to at most max characters, ending in "…" where it was cut.</summary>
		public static string Ellipsis(this string value, int max)
			=> value == null || value.Length <= max ? value : value.Substring(0, max - 1) + "…";
	}

	public static class TimeSpanExtensions
	{
		/// <summary>Lets code write "await someTimeSpan" for a delay.</summary>
		public static TaskAwaiter GetAwaiter(this TimeSpan delay) => Task.Delay(delay).GetAwaiter();
	}
}

namespace PerpetualEngine.HelpfulExtensions
{
	public static class EnumerableExtensions
	{
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action) => PerpetualEngine.EnumerableExtensions.ForEach(items, action);
	}
}

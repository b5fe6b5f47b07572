/*
 * Holds the app's build variant, FenriNia until something assigns Current.
 */
namespace Pflanzenbau
{
	public static class AppVariant
	{
		public enum Variant
		{
			FenriNia,
			CAS
		}

		public static Variant Current = Variant.FenriNia;
	}
}

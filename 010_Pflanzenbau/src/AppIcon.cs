/*
 * Names the glyphs of the icon font as characters, so forms set an icon by assigning one of these
 * characters to Icon.
 */
namespace Pflanzenbau
{
	/// <summary>
	/// Glyphs of the app's icon font (LabelItem.IconFont), one private-use code point per icon.
	/// </summary>
	public static class AppIcon
	{
		/// <summary>
		/// Names run in alphabetical order and code points rise by one from U+E900; each value must
		/// match the glyph's position in the font.
		/// </summary>
		public const char add_dark = '\ue900';
		public const char bilanz = '\ue901';
		public const char calculator_dark = '\ue902';
		public const char check_dark = '\ue903';
		public const char documentations_dark = '\ue904';
		public const char icon_einstellungen = '\ue905';
		public const char icon_pflanzenbau = '\ue906';
		public const char icon_regen = '\ue907';
		public const char icon_standort = '\ue908';
		public const char letter_send_B = '\ue909';
		public const char meteoblue_logo_white = '\ue90a';
		public const char neuer_user_dark = '\ue90b';
		/// <summary>
		/// Shown on the break action outside a break; during a break start_task_dark takes its
		/// place.
		/// </summary>
		public const char pause_task_dark = '\ue90c';
		public const char pflanzenbau_datum_L = '\ue90d';
		public const char pflanzenbau_duengemittel_L = '\ue90e';
		public const char pflanzenbau_farm_L = '\ue90f';
		public const char pflanzenbau_field_L = '\ue910';
		public const char pflanzenbau_frucht_L = '\ue911';
		public const char pflanzenbau_machines_L = '\ue912';
		public const char pflanzenbau_nachricht_L = '\ue913';
		public const char pflanzenbau_person_L = '\ue914';
		public const char pflanzenbau_saat_L = '\ue915';
		public const char pflanzenbau_time_L = '\ue916';
		public const char pflanzenbau_verbrauchsmittel_L = '\ue917';
		public const char start_task_dark = '\ue918';
		public const char traktor = '\ue919';
		/// <summary>
		/// 27 glyphs in all, from U+E900 to U+E91A.
		/// </summary>
		public const char weather_dark = '\ue91a';
	}
}

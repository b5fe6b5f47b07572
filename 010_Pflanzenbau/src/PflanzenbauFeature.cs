namespace Pflanzenbau
{
	/// <summary>
	/// App feature switches, set from the master data's features and the platform (see ConfigureFeatures).
	/// </summary>
	public static class PflanzenbauFeature
	{
		public static bool SchlagAnlegen;
		public static bool MittelAnlegen;
		public static bool SortenAnlegen;
		public static bool BetriebAnlegen;
		public static bool MaschineAnlegen;
		public static bool PersonenbezogeneZeiterfassung;
		public static bool ShowRainometer;
		public static bool ArbeitsstatusAnalyse;
		public static bool ElledorFillAssist;
		public static bool ShowRainRadar;
		public static bool ShowMenuHeadlineItem;
	}
}

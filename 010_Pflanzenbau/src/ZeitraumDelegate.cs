namespace Pflanzenbau
{
	/// <summary>
	/// Receives a period and whether it is selected.
	/// </summary>
	public delegate void ZeitraumDelegate(TimePeriod period, bool isSelected);
}

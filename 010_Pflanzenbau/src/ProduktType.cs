/*
 * Three product kinds: fertilizer, plant protectant and seed.
 */
namespace Pflanzenbau
{
	public enum ProduktType
	{
		Düngemittel,
		Pflanzenschutzmittel,
		Saatgut
	}
}

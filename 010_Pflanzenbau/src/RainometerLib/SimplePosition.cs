/*
 * A concrete position that adds nothing to BasePosition beyond its constructor.
 */
using System;

namespace RainometerLib
{
	[Serializable]
	public class SimplePosition : BasePosition
	{
		public SimplePosition (double latitude, double longitude)
			: base (latitude, longitude)
		{
		}
	}
}

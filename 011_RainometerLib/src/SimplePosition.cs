/*
 * A serializable position that adds only a factory for a fixed sample location to its base.
 */
using System;

namespace RainometerLib
{
    [Serializable]
    public class SimplePosition : BasePosition
    {
        public SimplePosition(double latitude, double longitude) : base(latitude, longitude) { }

        public static SimplePosition GetMockupPosition()
        {
            // Each call returns a new instance with street and city left unset.
            return new SimplePosition(51.982571, 7.435463);
        }
    }
}

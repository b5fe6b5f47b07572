using System;

namespace BraroNia.Network
{
    /// <summary>
    /// Two devices joined on a channel by a TAN.
    /// </summary>
    public class Pairing
    {
        public string Channel { get; set; }

        public int Tan { get; set; }

        public Guid InitiatorId { get; set; }

        public Guid ResponderId { get; set; }

        public PairingStatus Status { get; set; }
    }
}

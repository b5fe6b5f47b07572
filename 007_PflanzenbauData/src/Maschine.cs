using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    /// <summary>
    /// Machine master record; the optional technical figures are null when they are unknown.
    /// </summary>
    public class Maschine : Stammdatum
    {
        public string Nummer { get; set; }
        public string Kennzeichen { get; set; }
        public Nullable<double> ArbeitsbreiteInM { get; set; }
        public Nullable<double> NormFlaechenleistungInHaProH { get; set; }
        public Nullable<double> MotorleistungInKw { get; set; }
        public string FahrgestellNummer { get; set; }
        public Nullable<int> BetriebId { get; set; }
        public Einheit Leistungseinheit { get; set; }

        /// <summary>
        /// Used for machine disambiguation, should not be exposed in UI
        /// </summary>
        public string IsoMachineDescription { get; set; }

        /// <summary>
        /// Used for machine disambiguation, should not be exposed in UI
        /// </summary>
        public string IsoClientNAME { get; set; }

        /// <summary>
        /// Used for machine disambiguation, should not be exposed in UI
        /// </summary>
        public string IsoStructureLabel { get; set; }
    }
}

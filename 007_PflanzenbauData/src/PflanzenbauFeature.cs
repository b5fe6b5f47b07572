/*
 * Defines string keys naming features; each value equals its field's own name, except that the two
 * umlaut fields spell it with ae.
 */
namespace Pflanzenbau.Data
{
    public class PflanzenbauFeature
    {
        public static string IsoBusTotals = nameof(IsoBusTotals);
        public static string IsoMachineDescription = nameof(IsoMachineDescription);
        public static string GlobalerSollwert = nameof(GlobalerSollwert);
        public static string MittelAnlegen = nameof(MittelAnlegen);
        public static string MaschinenAnlegen = nameof(MaschinenAnlegen);
        /// <summary>
        /// Value spells ä as ae, so it is "SchlaegeAnlegen" while nameof(SchlägeAnlegen) gives
        /// "SchlägeAnlegen"; TätigkeitAnlegen below follows the same rule.
        /// </summary>
        public static string SchlägeAnlegen = "SchlaegeAnlegen";
        public static string PersonAnlegen = nameof(PersonAnlegen);
        public static string BetriebAnlegen = nameof(BetriebAnlegen);
        public static string FruchtAnlegen = nameof(FruchtAnlegen);
        public static string SorteAnlegen = nameof(SorteAnlegen);
        public static string TätigkeitAnlegen = "TaetigkeitAnlegen";
        public static string PersonenbezogeneZeiterfassung = nameof(PersonenbezogeneZeiterfassung);
    }
}

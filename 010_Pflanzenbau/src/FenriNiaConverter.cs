using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    /// <summary>
    /// Base of the FenriNia converters: turns the backend's unit codes (e.g. "MASS_KG") into units.
    /// </summary>
    public class FenriNiaConverter
    {
        /// <summary>
        /// Known unit codes with their factor to the base unit of their kind (kg, l, piece, ha, h).
        /// </summary>
        static readonly Dictionary<string, double> Factors = new Dictionary<string, double>
        {
            { "MASS_MG", 0.000001 }, { "MASS_G", 0.001 }, { "MASS_KG", 1 }, { "MASS_DT", 100 }, { "MASS_T", 1000 },
            { "MASS_OUNCE", 0.028349523125 }, { "MASS_LB", 0.453592 }, { "MASS_TON", 1016.0464211289 },
            { "VOLUME_L", 1 }, { "VOLUME_M3", 1000 }, { "LIQUID_ML", 0.001 }, { "LIQUID_CL", 0.01 }, { "LIQUID_DL", 0.1 },
            { "LIQUID_L", 1 }, { "LIQUID_HL", 100 }, { "LIQUID_M3", 1000 }, { "LIQUID_GAL", 4.54609 }, { "LIQUID_PINT", 0.47318 },
            { "QUANTITY_PIECE", 1 }, { "QUANTITY_GRAIN", 1 }, { "QUANTITY_UNIT", 1 },
            { "AREA_HA", 1 }, { "AREA_A", 0.01 }, { "AREA_QM", 0.0001 },
            { "TIME_H", 1 }, { "TIME_MIN", 1 / 60.0 },
        };

        static readonly Dictionary<string, (EinheitenArt Art, string Basis)> Kinds = new Dictionary<string, (EinheitenArt, string)>
        {
            { "MASS", (EinheitenArt.masse, "MASS_KG") }, { "VOLUME", (EinheitenArt.volumen, "VOLUME_L") },
            { "LIQUID", (EinheitenArt.volumen, "VOLUME_L") }, { "QUANTITY", (EinheitenArt.anzahl, "QUANTITY_PIECE") },
            { "AREA", (EinheitenArt.fläche, "AREA_HA") }, { "TIME", (EinheitenArt.zeit, "TIME_H") },
        };

        /// <summary>
        /// Null for no code. The name comes from the FenriNia translations; an unknown code keeps
        /// itself as name, has no base unit and the factor 0.
        /// </summary>
        public static Einheit ConvertEinheit(string unitCode)
        {
            if (string.IsNullOrEmpty(unitCode))
                return null;
            Kinds.TryGetValue(unitCode.Split('_')[0], out var kind);
            var known = Factors.TryGetValue(unitCode, out var factor);
            return new Einheit
            {
                Id = unitCode,
                Name = LanguageTranslation.Translate(unitCode),
                Art = kind.Art,
                BasisEinheit = known ? kind.Basis : null,
                Faktor = factor,
            };
        }

        /// <summary>
        /// Fills Einheiten with every known unit and every unit the data's products, varieties and
        /// crops use, each id once.
        /// </summary>
        public static void AddAllUnits(ManagementData data)
        {
            var used = DataRetriever.GetMittel(data).Select(m => m.Einheit)
                .Concat(data.Sorten.Select(s => s.EinheitSaatgut))
                .Concat(data.Fruechte.Select(f => f.EinheitErnteHP));
            data.Einheiten = data.Einheiten.Concat(Factors.Keys.Select(ConvertEinheit)).Concat(used)
                .Where(e => e != null && e.Id != null).GroupBy(e => e.Id).Select(g => g.First()).ToList();
        }
    }

    /// <summary>
    /// Sums amounts given with unit codes, in the unit of the first amount; amounts of the same kind
    /// are converted, amounts that cannot be converted are added as they are.
    /// </summary>
    public class ValueUnitAdder
    {
        public double Value { get; private set; }
        public Einheit Unit { get; private set; }

        public void Add(double value, string unitCode)
        {
            var einheit = FenriNiaConverter.ConvertEinheit(unitCode);
            if (Unit == null)
                Unit = einheit;
            else if (einheit != null && einheit.Art == Unit.Art && einheit.Faktor > 0 && Unit.Faktor > 0)
                value = value * einheit.Faktor / Unit.Faktor;
            Value += value;
        }
    }
}

/*
 * Extension methods that turn Schlag, Person and reference records into display strings and
 * detached copies. The Schlag label methods read the shared SchlagSortierung setting, so changing
 * that setting decides whether the name or the number leads. The reference conversions look up the
 * referenced record through DataRetriever, copy it with Clone and then overwrite the unit on the
 * copy. Schlaggrenze reads the field boundary and its centre out of the Schlag's stored GeoJSON
 * features.
 */
using System.IO;
using BrabeTia;
using ManagementBase;
using Formatting = Newtonsoft.Json.Formatting;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using PCLStorage;
using ManagementBase.GeoJson;
using System.Linq;
using BrabeTia.Geo;

namespace Pflanzenbau
{
    public static class DataExtensions
    {
        /// <summary>
        /// With ByNumber the number leads and the name goes in brackets, so 12 and Acker give "12
        /// (Acker)". Any other option gives "Acker (12)".
        /// </summary>
        public static string NameText(this Schlag schlag)
        {
            if (SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByNumber)
            {
                return schlag.Nummer + " (" + schlag.Name + ")";
            }
            return schlag.Name + " (" + schlag.Nummer + ")";
        }

        public static string SummaryText(this Schlag schlag)
        {
            var summary = "";
            var frucht = DataRetriever.GetCurrentFrucht(schlag);
            var sorte = DataRetriever.GetCurrentSorte(schlag);
            // An empty crop shows the no-crop text. An empty variety, or one equal to the crop, is
            // not repeated: Weizen/Weizen gives "Weizen", while Weizen/X gives "Weizen - X".
            if (frucht == "")
            {
                summary = Translate.ohneFrucht;
            }
            else if (sorte == "" || sorte == frucht)
            {
                summary = frucht;
            }
            else
            {
                summary = frucht + " - " + sorte;
            }
            // When the field belongs to a firm, that firm's name is appended after a comma. A
            // lookup that finds no firm appends nothing after the comma.
            if (schlag.BetriebId != null)
            {
                if (summary != "")
                {
                    summary += ", ";
                }
                summary += DataRetriever.GetFirm(schlag.BetriebId)?.Name;
            }
            return summary;
        }

        public static string GetBezeichnung(this Schlag schlag)
        {
            // GetBezeichnung and GetUnterbezeichnung are complements. With ByName the name is the
            // title and the abbreviated number is the subtitle; with any other option the two
            // swap.
            if (SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByName)
            {
                return schlag.Name;
            }
            return ManagementBase.Translate.NummerAbgekürzt + " " + schlag.Nummer;
        }

        public static string GetUnterbezeichnung(this Schlag schlag)
        {
            if (SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByName)
            {
                return ManagementBase.Translate.NummerAbgekürzt + " " + schlag.Nummer;
            }
            return schlag.Name;
        }

        public static string DisplayableName(this Person p)
        {
            var name = p.Name;
            // The first name is appended only when it is present, giving "Name, Vorname" or just
            // the surname.
            if (!string.IsNullOrEmpty(p.Vorname))
            {
                name = name + ", " + p.Vorname;
            }
            return name;
        }

        public static T Clone<T>(this T stammdatum) where T : Stammdatum
        {
            // The JSON round trip yields a new object graph for the same type. Only members that
            // Json.NET serializes carry over to the copy.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(stammdatum));
        }

        public static Mittel ToMittel(this MittelReference reference)
        {
            var mittel = DataRetriever.GetMittelByPredicate(m => m.Id == reference.MittelId);
            if (mittel == null)
            {
                return null;
            }
            // The looked-up Mittel is cloned before its unit is overwritten, so the retrieved
            // instance keeps its own Einheit. A Mittel that is not found gives null.
            var copy = mittel.Clone();
            copy.Einheit = DataRetriever.GetEinheit(reference.EinheitId);
            return copy;
        }
        public static Sorte ToSorte(this AussaatSorteReference reference)
        {
            var sorte = DataRetriever.GetSorte(reference.SorteId);
            if (sorte == null)
            {
                return null;
            }
            // As in ToMittel, the seed unit is set only on the copy, and an unknown SorteId gives
            // null.
            var copy = sorte.Clone();
            copy.EinheitSaatgut = DataRetriever.GetEinheit(reference.EinheitId);
            return copy;
        }

        public static Schlaggrenze Schlaggrenze(this Schlag s)
        {
            if (s.GeoJsonFeatures == null)
                return null;

            // Only the first polygon feature tagged prop0 = "Boundary" counts. Without one there
            // is no boundary, and null is returned.
            var polygon = (from feature in s.GeoJsonFeatures.features
                           where  feature.geometry is GeoJsonPolygon
                    && feature.properties.ContainsKey("prop0")
                    && feature.properties["prop0"] as string == "Boundary"
                           select feature.geometry as GeoJsonPolygon).FirstOrDefault();
              

            if (polygon == null)
                return null;

            // The centre is optional: the first point tagged exactly "Centeroid" sets Center.
            // Otherwise Center stays as Create left it.
            var center = (from feature in s.GeoJsonFeatures.features
                          where feature.geometry is GeoJsonPoint
                    && feature.properties.ContainsKey("prop0")
                    && feature.properties["prop0"] as string == "Centeroid"
                          select feature.geometry as GeoJsonPoint).FirstOrDefault();

            var schlaggrenze = Pflanzenbau.Schlaggrenze.Create(polygon.coordinates);

            if (center != null)
            {
                // coordinates[0] and [1] are passed in their stored order, which in GeoJSON is
                // longitude, then latitude.
                schlaggrenze.Center = new Coordinate(center.coordinates[0], center.coordinates[1]);
            }
            
            return schlaggrenze;
        }
    }
}

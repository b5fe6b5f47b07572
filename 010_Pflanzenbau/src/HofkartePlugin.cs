/*
 * Map layer that colors each current field with a boundary by its crop and keeps a legend of crop
 * names and colors. Update rebuilds both from current data and replaces the previous polygons and
 * legend entries. Activating the layer and showing the legend each record an analytics event.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.Map;
using PerpetualEngine;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class HofkartePlugin : PolygonPlugin
    {
        public HofkartePlugin() : base(new ColoredLegendInfoArea(new List<ColoredLegendEntry>()))
        {
            Icon = AppIcon.pflanzenbau_frucht_L;
            Update();
        }

        public void Update()
        {
            var legend = new List<ColoredLegendEntry>();

            // Without management data the layer shows nothing instead of querying fields.
            var currentFields = DataRetriever.ManagementData == null ? new List<Schlag>() : DataRetriever.GetCurrentSchlägeWithGrenze();
            Map.Place place;
            var places = new List<Map.Place>();
            foreach (var e in currentFields)
            {
                // Only the first current crop of a field decides its color; fields without a crop
                // are not drawn.
                if (e.AktuelleFruechte.Any())
                {
                    var productId = e.AktuelleFruechte.First().FruchtId;

                    var f = DataRetriever.GetFrucht(productId);
                    if (f != null)
                    {
                        // Crops that are unknown or have no color are left off both the map and
                        // the legend.
                        if (f.Farbe != null)
                        {
                            // The short code is preferred; otherwise the name is shortened with
                            // Ellipsis(10).
                            var name = f.Kuerzel ?? f.Name.Ellipsis(10);
                            var entry = legend.FirstOrDefault(l => l.Name == name);
                            // One legend entry per display name: if two crops share a name, the
                            // first color seen is kept.
                            if (entry == null)
                            {
                                legend.Add(new ColoredLegendEntry {Name = name, Color = f.Farbe.Value});
                            }
                            place = new Map.Place();
                            place.Polygon = e.Schlaggrenze().Polygon;
                            place.Center = e.Schlaggrenze().Center;
                            place.Color = f.Farbe;
                            places.Add(place);
                        }
                    }
                }
            }
            // Both lists are replaced as a whole, so fields that disappeared since the last call
            // are removed from the map.
            Places = places;
            (InfoArea as ColoredLegendInfoArea).LegendEntrys = legend;
        }

        protected override void ActivateChanged()
        {
            base.ActivateChanged();
            if (Activate)
            {
                // Tracked only when the layer is switched on, not when it is switched off.
                BrabeTia.SharedApp.Analytics.TrackEvent("map", "crop");
            }
        }

        public override void ToggleInfo()
        {
            base.ToggleInfo();
            if (InfoArea.IsVisible)
            {
                // Tracked only when the toggle leaves the legend visible.
                BrabeTia.SharedApp.Analytics.TrackEvent("map", "crop_legends");
            }
        }
    }
}

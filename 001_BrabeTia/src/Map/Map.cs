using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrabeTia.Geo;
using BrabeTia.InputForm;

namespace BrabeTia.Map;

/// A map: the visible area and the layers of its plugins. Drawing is the platform's: Describe lists
/// what is shown, TapAt passes on a user's tap.
public class Map
{
    public class Place
    {
        public Polygon Polygon { get; set; }
        public Coordinate Center { get; set; }
        public string Name { get; set; }
        /// ARGB colour of the filled area; null draws the outline only.
        public int? Color { get; set; }
    }

    readonly PluginManager pluginManager;
    /// The shorter side of the visible area in metres.
    int extent = 5000;
    internal Form form;

    public Map(PluginManager pluginManager, bool enableWeather)
    {
        this.pluginManager = pluginManager;
        pluginManager.Attach(this);
    }

    public string Name { get; set; }

    /// The platform's map view, handed to the plugins that draw on it (the radar overlays).
    public static Android.Gms.Maps.SupportMapFragment PlatformMapFragment { get; set; }
    public static Android.Gms.Maps.GoogleMap PlatformGoogleMap { get; set; }

    public IReadOnlyList<Plugin> Plugins => pluginManager.Plugins;

    /// The centre of the visible area; null until the map has a position.
    public Coordinate Center { get; private set; }

    public Box VisibleArea => Center == null ? null : new Box(Center, extent, extent);

    public event Action<Coordinate> Tap;

    public int GetMinimumMapExtend() => extent;

    public void SetZoom(int extentInMetres) => extent = extentInMetres;

    public Task MoveTo(Coordinate center)
    {
        Center = center;
        return Task.CompletedTask;
    }

    /// Shows the whole box.
    public Task MoveTo(Box box)
    {
        extent = Math.Max(box.Width, box.Height);
        return MoveTo(box.Center);
    }

    /// Opens a form above the map's form.
    public void OnOpen(Form result) => form?.Open(result);

    /// The user taps the map at a coordinate.
    public void TapAt(Coordinate coordinate) => Tap?.Invoke(coordinate);

    internal void Shown()
    {
        if (Center == null)
            Center = LocationManager.LastPosition;
        pluginManager.Plugins.ForEach(p => p.MapShown());
    }

    internal void Hidden() => pluginManager.Plugins.ForEach(p => p.MapHided());

    /// What the map shows, as text lines: the area, then each active plugin's shapes, labels and legend.
    public IEnumerable<string> Describe() =>
        new[] { $"{Name}: {Center?.ToString() ?? "-"}, {extent} m" }
            .Concat(pluginManager.Plugins.Where(p => p.Activate).SelectMany(p => p.Describe()));

    internal static string ColorText(int? color) => color == null ? "" : $"#{color & 0xFFFFFF:X6} ";
}

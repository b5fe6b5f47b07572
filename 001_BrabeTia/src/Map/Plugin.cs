using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using BrabeTia.InputForm;

namespace BrabeTia.Map;

/// A layer or function of a map, switched on and off by its toolbar action.
public abstract class Plugin
{
    protected Map map;
    /// The platform's map view; only set where a platform map draws.
    protected SupportMapFragment mapFragment;
    protected GoogleMap googleMap;
    bool activate;
    ToggleActionItem toggleActionItem;

    protected Plugin(InfoArea infoArea) => InfoArea = infoArea;

    public char Icon { get; set; }

    public InfoArea InfoArea { get; }

    public bool Activate
    {
        get => activate;
        set
        {
            if (activate == value)
                return;
            activate = value;
            ToggleActionItem.On = value;
            ActivateChanged();
        }
    }

    public virtual ToggleActionItem ToggleActionItem => toggleActionItem ??= new ToggleActionItem(Icon, Icon);

    protected virtual void ActivateChanged()
    { }

    /// Called once the plugin belongs to its map.
    protected virtual void Initialized()
    { }

    public virtual void MapShown()
    { }

    public virtual void MapHided()
    { }

    public virtual void ToggleInfo()
    {
        if (InfoArea != null)
            InfoArea.IsVisible = !InfoArea.IsVisible;
    }

    internal void Attach(Map map)
    {
        this.map = map;
        mapFragment = Map.PlatformMapFragment;
        googleMap = Map.PlatformGoogleMap;
        Initialized();
    }

    internal virtual IEnumerable<string> Describe() =>
        InfoArea?.IsVisible == true ? InfoArea.Describe() : Enumerable.Empty<string>();
}

public class PluginManager
{
    public PluginManager(List<Plugin> plugins) => Plugins = plugins;

    public List<Plugin> Plugins { get; }

    internal void Attach(Map map) => Plugins.ForEach(p => p.Attach(map));
}

/// Shows areas (e.g. field borders) with their names or colours.
public class PolygonPlugin : Plugin
{
    public PolygonPlugin(bool shared) : base(null)
    { }

    public PolygonPlugin(InfoArea infoArea) : base(infoArea)
    { }

    public List<Map.Place> Places { get; set; } = new List<Map.Place>();

    /// Show every place, not only those within the visible area.
    public bool ShowEverything { get; set; }

    public bool ShowNames { get; set; }

    internal override IEnumerable<string> Describe() =>
        Places.Where(p => ShowEverything || map.VisibleArea?.Contains(p.Center) != false)
            .Select(p => $"  {Map.ColorText(p.Color)}{(ShowNames ? p.Name + " " : "")}@ {p.Center}")
            .Concat(base.Describe());
}

/// Keeps the map centred on the device position while active.
public class AutoFollowPlugin : Plugin
{
    public AutoFollowPlugin() : base(null)
    { }

    protected override void ActivateChanged()
    {
        LocationManager.OnPositionChanged -= Follow;
        if (!Activate)
            return;
        LocationManager.OnPositionChanged += Follow;
        if (LocationManager.LastPosition != null)
            Follow(LocationManager.LastPosition);
    }

    void Follow(Geo.Coordinate position) => map.MoveTo(position);
}

/*
 * Info areas hold a plugin's explanation text; Plugin.Describe includes their lines only while
 * IsVisible is set, and the coloured legend gives one indented line per entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia.Map;

/// An area over the map with explanations, e.g. a legend.
public class InfoArea
{
    public bool IsVisible { get; set; }

    internal virtual IEnumerable<string> Describe() => Enumerable.Empty<string>();
}

public class ColoredLegendEntry
{
    public string Name { get; set; }
    public int Color { get; set; }
}

public class ColoredLegendInfoArea : InfoArea
{
    public ColoredLegendInfoArea(List<ColoredLegendEntry> legendEntrys) => LegendEntrys = legendEntrys;

    public List<ColoredLegendEntry> LegendEntrys { get; set; }

    /// <summary>
    /// An entry coloured opaque green and named Grass gives "  #00FF00 Grass", because ColorText
    /// keeps the low 24 bits and drops alpha.
    /// </summary>
    internal override IEnumerable<string> Describe() => LegendEntrys.Select(e => $"  {Map.ColorText(e.Color)}{e.Name}");
}

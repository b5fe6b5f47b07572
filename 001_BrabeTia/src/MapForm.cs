using BrabeTia.InputForm;

namespace BrabeTia;

/// A form showing a map, with a toolbar action per plugin (and one for its info area).
public class MapForm : Form
{
    public MapForm(string name, Map.Map map) : base(name)
    {
        Map = map;
        map.form = this;
        foreach (var plugin in map.Plugins)
        {
            // A plugin without an icon has no toggle: its layer is always on (e.g. field borders).
            if (plugin.Icon == default(char))
            {
                plugin.Activate = true;
                continue;
            }
            var toggle = plugin.ToggleActionItem;
            if (string.IsNullOrEmpty(toggle.Name))
                toggle.Name = plugin.GetType().Name;
            toggle.Tapped += () => plugin.Activate = toggle.On;
            FormActionItems.Add(toggle);
            if (plugin.InfoArea != null)
                FormActionItems.Add(new ActionItem(toggle.Name + " Info", plugin.ToggleInfo, false));
        }
        Show += map.Shown;
        Hide += map.Hidden;
    }

    public Map.Map Map { get; }
}

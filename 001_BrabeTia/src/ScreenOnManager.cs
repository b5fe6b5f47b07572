using System.Threading.Tasks;

namespace BrabeTia;

/// Keeps the display on while at least one owner asks for it.
public class ScreenOnManager
{
    DisplayPower displayPower;
    DisplayPower DisplayPower => displayPower ??= new DisplayPower();

    public Task EnableFor(object owner) => UIThread.Run(() => DisplayPower.KeepAwakeFor(owner));

    public Task DisableFor(object owner) => UIThread.Run(() => DisplayPower.DoNotKeepAwakeFor(owner));
}

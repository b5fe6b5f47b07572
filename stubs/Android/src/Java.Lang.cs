// Stand-in for the Java bridge (Java.Lang) as far as this project uses it; no Android platform runs here.
namespace Java.Lang;

/// <summary>Base of the Android stand-in objects, as on Android.</summary>
public class Object
{
}

namespace BrabeTia;

/// Base of the apps' helpers that build selection items from their data.
public class SelectionOptionsCreator
{
}

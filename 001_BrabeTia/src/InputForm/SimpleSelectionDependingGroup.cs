/*
 * Selection group whose entries are labels showing their data; an item is linked when it holds the
 * very same data object.
 */
namespace BrabeTia.InputForm;

/// Selection dependency if data are equal.
public class SimpleSelectionDependingGroup : SelectionDependingGroup
{
    public SimpleSelectionDependingGroup(string name) : base(name)
    { }

    protected override FormItem CreateEntry(object data) => new LabelItem(data.ToString()) { Data = data };

    /// <summary>
    /// Object == compares references, not Equals.
    /// </summary>
    protected override bool AreLinked(object itemData, SelectableItem selectableItem) => itemData == selectableItem.Data;
}

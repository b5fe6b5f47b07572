using System;
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia.InputForm;

/// A row that can be selected; inside a SingleSelectionItem it is one of the options.
public class SelectableItem : LabelItem
{
    /// How the row is drawn; None rows only report taps.
    public enum SelectionStyle
    {
        Default,
        DefaultSelection,
        ShowCheckMark,
        CheckMark,
        CheckBox,
        Switch,
        Toggle,
        MultiItems,
        MultiSelection,
        Multiselect,
        MultipleChoice,
        multiply,
        None,
    }

    bool selected;

    public SelectableItem(string name) : this(name, null, SelectionStyle.Default)
    {
    }

    public SelectableItem(string name, SelectionStyle style) : this(name, null, style)
    {
    }

    public SelectableItem(string name, object data) : this(name, data, SelectionStyle.Default)
    {
    }

    public SelectableItem(string name, object data, SelectionStyle style) : base(name)
    {
        Data = data;
        Style = style;
    }

    public SelectionStyle Style { get; }

    public event Action<SelectableItem> SelectionChanged = delegate { };
    public event Action<SelectableItem> Tapped = delegate { };

    /// Setting it raises SelectionChanged at once and updates the single selection holding the item.
    public bool Selected
    {
        get => selected;
        set
        {
            if (selected == value)
                return;
            selected = value;
            SelectionChanged(this);
            Owner?.ItemSelectionChanged(this);
        }
    }

    SingleSelectionItem Owner
    {
        get
        {
            for (var parent = Parent; parent != null; parent = parent.Parent)
                if (parent is SingleSelectionItem single)
                    return single;
            return null;
        }
    }

    /// In a single selection a tap chooses the item and closes the options; elsewhere it toggles.
    public override void Tap()
    {
        if (!Enabled)
            return;
        var owner = Owner;
        if (Style != SelectionStyle.None)
            Selected = owner != null || !Selected;
        Tapped(this);
        if (owner != null && Style != SelectionStyle.None)
            owner.TryClose();
    }
}

/// A form of options of which at most one is chosen; built with options, the first is preselected.
public class SingleSelectionItem : Form
{
    SelectableItem current;

    public SingleSelectionItem(string name, IEnumerable<FormItem> items) : base(name)
    {
        AddAll(items);
        var options = Leaves().OfType<SelectableItem>().ToList();
        CurrentSelection = options.FirstOrDefault(i => i.Selected) ?? options.FirstOrDefault();
    }

    public SingleSelectionItem(string name, IEnumerable<FormItem> items, Action<SelectableItem> valueChanged) : this(name, items)
    {
        ValueChanged += valueChanged;
    }

    /// The argument is the new selection, null when none.
    public event Action<SelectableItem> ValueChanged = delegate { };

    /// Supplies the summary for the current selection instead of its name.
    public event Func<SelectableItem, string> CustomSummary;

    public SelectableItem CurrentSelection
    {
        get => current;
        set
        {
            if (current == value)
                return;
            var old = current;
            current = value;
            if (old != null)
                old.Selected = false;
            if (value != null)
                value.Selected = true;
            UpdateSummary();
            ValueChanged(value);
        }
    }

    internal void ItemSelectionChanged(SelectableItem item)
    {
        if (item.Selected && item != current)
            CurrentSelection = item;
        else if (!item.Selected && item == current)
            CurrentSelection = null;
    }

    /// Selects the first option, also inside nested forms, that matches; false when none does.
    public bool Select(Func<SelectableItem, bool> match)
    {
        var item = Leaves().OfType<SelectableItem>().FirstOrDefault(match);
        if (item == null)
            return false;
        CurrentSelection = item;
        return true;
    }

    /// Selects the option whose Data equals data.
    public bool Select(string data) => Select(i => Equals(i.Data, data));

    public void UpdateSummary()
    {
        Summary = current == null ? null : CustomSummary != null ? CustomSummary(current) : current.Name;
    }

    protected override void ItemRemoved(FormItem item)
    {
        if (current != null && (item == current || item is CompositeItem composite && composite.Leaves().Contains(current)))
            CurrentSelection = null;
    }
}

/// A form of options of which any number are chosen, also inside nested forms (the "Chooser").
public class MultiSelectionItem : Form
{
    readonly HashSet<SelectableItem> subscribed = new HashSet<SelectableItem>();
    readonly bool keepOneSelected;

    public MultiSelectionItem(string name) : base(name)
    {
    }

    /// keepOneSelected: the last chosen option cannot be deselected.
    public MultiSelectionItem(string name, IEnumerable<SelectableItem> items, bool keepOneSelected) : base(name)
    {
        this.keepOneSelected = keepOneSelected;
        AddAll(items);
        UpdateSummary();
    }

    public event Action<SelectableItem> SelectionAdded = delegate { };
    public event Action<SelectableItem> SelectionRemoved = delegate { };

    public IEnumerable<SelectableItem> SelectableItems => Leaves().OfType<SelectableItem>();

    public IEnumerable<SelectableItem> CurrentSelection => FindSelectedItems();

    public IEnumerable<SelectableItem> FindSelectedItems() => SelectableItems.Where(i => i.Selected).ToList();

    /// The first item, searched through nested forms, that matches.
    public FormItem FindLeave(Func<FormItem, bool> match) => Leaves().FirstOrDefault(match);

    /// Reports selection changes of an item that sits in a nested form added after it.
    public void SubscribeToSelectionChanged(SelectableItem item)
    {
        if (subscribed.Add(item))
            item.SelectionChanged += OnSelectionChanged;
    }

    void OnSelectionChanged(SelectableItem item)
    {
        if (!item.Selected && keepOneSelected && !SelectableItems.Any(i => i.Selected))
        {
            item.Selected = true;
            return;
        }
        UpdateSummary();
        if (item.Selected)
            SelectionAdded(item);
        else
            SelectionRemoved(item);
    }

    void UpdateSummary() => Summary = string.Join(", ", FindSelectedItems().Select(i => i.Name));

    protected override void ItemAdded(FormItem item)
    {
        if (item is SelectableItem selectable)
            SubscribeToSelectionChanged(selectable);
        else if (item is CompositeItem composite)
            foreach (var leaf in composite.Leaves().OfType<SelectableItem>())
                SubscribeToSelectionChanged(leaf);
    }
}

/// A group whose entries follow the options chosen in its Chooser: one entry per chosen option.
/// Enumerating the group yields the entries.
public class SelectionDependingGroup : GroupItem
{
    /// Adds a "remove all" action to every chooser.
    public static bool UseRemoveAllAction;

    readonly bool useOkButtonFunktionality;
    MultiSelectionItem chooser;

    public SelectionDependingGroup(string name) : this(name, true)
    {
    }

    /// useOkButtonFunktionality: the chooser gets an OK action that closes it.
    public SelectionDependingGroup(string name, bool useOkButtonFunktionality) : base(name)
    {
        this.useOkButtonFunktionality = useOkButtonFunktionality;
        Chooser = new MultiSelectionItem(name);
    }

    public MultiSelectionItem Chooser
    {
        get => chooser;
        protected set
        {
            chooser = value;
            if (useOkButtonFunktionality)
                value.FormActionItems.Insert(0, new ActionItem("OK", value.Close));
            if (UseRemoveAllAction)
                value.FormActionItems.Add(new ActionItem("Alle entfernen", () => SetSelection(_ => false)));
        }
    }

    /// The entry shown for chosen data.
    protected virtual FormItem CreateEntry(object data) => new LabelItem(data?.ToString()) { Data = data };

    /// Gives an entry form an action that removes it and deselects its option.
    protected virtual void ConfigureEntry(FormItem entry)
    {
        if (entry is Form form)
            form.FormActionItems.Add(new ActionItem("Entfernen", () => RemoveEntry(form)));
    }

    protected FormItem CreateConfiguredEntry(object data)
    {
        var entry = CreateEntry(data);
        ConfigureEntry(entry);
        return entry;
    }

    protected virtual bool AreLinked(object itemData, SelectableItem selectableItem) => Equals(itemData, selectableItem.Data);

    protected virtual SelectableItem FindCorrespondingSelectableItem(Form entry) =>
        Chooser.SelectableItems.FirstOrDefault(i => AreLinked(entry.Data, i));

    SelectableItem LinkedItem(FormItem entry) =>
        entry is Form form ? FindCorrespondingSelectableItem(form) : Chooser.SelectableItems.FirstOrDefault(i => AreLinked(entry.Data, i));

    /// Adds an entry for every chosen option without one and removes entries whose option is no longer chosen.
    public virtual void UpdateEntriesFromChooser()
    {
        var selected = Chooser.FindSelectedItems().ToList();
        foreach (var entry in this.ToList())
        {
            var item = LinkedItem(entry);
            if (item == null || !item.Selected)
            {
                (entry as Form)?.TryClose();
                Remove(entry);
            }
            else
                selected.Remove(item);
        }
        foreach (var item in selected)
            Add(CreateConfiguredEntry(item.Data));
    }

    /// Chooses exactly the options that match and brings the entries in step at once.
    protected void SetSelection(Func<SelectableItem, bool> match)
    {
        foreach (var item in Chooser.SelectableItems.ToList())
            item.Selected = match(item);
        UpdateEntriesFromChooser();
    }

    void RemoveEntry(Form entry)
    {
        var item = FindCorrespondingSelectableItem(entry);
        if (item != null)
            item.Selected = false;
        entry.TryClose();
        Remove(entry);
    }

    /// A tap opens the chooser.
    public override void Tap()
    {
        if (Enabled)
            ParentForm?.Open(Chooser);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia.InputForm;

/// A page of items with toolbar actions. Forms open on top of each other; the chain from a root
/// form up through OpenedForm is the navigation history of that root.
public class Form : CompositeItem
{
    Form openedFrom;

    public Form()
    {
    }

    public Form(string name) : base(name)
    {
    }

    /// Toolbar actions; the index is the toolbar slot.
    public List<ActionItem> FormActionItems { get; } = new List<ActionItem>();

    /// Navigated into / out of this form.
    public event Action Enter = delegate { };
    public event Action Exit = delegate { };
    /// Became visible / hidden (also when a form opens above it or closes again).
    public event Action Show = delegate { };
    public event Action Hide = delegate { };

    /// Pull-to-refresh; null when the form cannot be refreshed.
    public Action OnRefresh { get; set; }

    /// The form opened on top of this one, null when this form is the top.
    public Form OpenedForm { get; private set; }

    public bool IsOpen => openedFrom != null && openedFrom.OpenedForm == this;

    /// The form containing this one, else the form it was opened from.
    public override Form ParentForm => base.ParentForm ?? openedFrom;

    /// Text of the way back: the title of the form below.
    public virtual string BackButtonText => ParentForm?.Name;

    /// Opens form on top of this one; forms that were open above this one are closed first.
    public void Open(Form form)
    {
        OpenedForm?.Close();
        form.openedFrom = this;
        OpenedForm = form;
        RaiseHide();
        form.RaiseEnter();
        form.RaiseShow();
    }

    /// Closes this form and every form opened above it, then shows the form below again.
    public void Close()
    {
        if (!IsOpen)
            return;
        OpenedForm?.Close();
        RaiseHide();
        RaiseExit();
        openedFrom.OpenedForm = null;
        openedFrom.RaiseShow();
    }

    /// Closes the form if it is open; otherwise nothing happens.
    public void TryClose() => Close();

    public override void Tap()
    {
        if (Enabled)
            ParentForm?.Open(this);
    }

    /// Raised by the screen for root forms and by Open/Close for the others.
    public void RaiseEnter() => Enter();
    public void RaiseExit() => Exit();
    public void RaiseShow() => Show();
    public void RaiseHide() => Hide();
}

/// A list form whose rows can be narrowed down by a search text.
public class FilterableForm : Form
{
    public FilterableForm(string name) : base(name)
    {
    }

    public string Filter { get; set; }

    /// The items whose name or summary contains Filter (case-insensitive); all when Filter is empty.
    public List<FormItem> FilteredItems => string.IsNullOrEmpty(Filter) ? Items : Items.Where(Matches).ToList();

    bool Matches(FormItem item) =>
        (item.Name ?? "").Contains(Filter, StringComparison.CurrentCultureIgnoreCase)
        || (item.Summary ?? "").Contains(Filter, StringComparison.CurrentCultureIgnoreCase);
}

/// A form showing one of its child forms at a time, chosen by index (tabs).
public class SegmentForm : Form
{
    public SegmentForm()
    {
    }

    public SegmentForm(string name) : base(name)
    {
    }

    public int SelectedIndex { get; private set; }

    public Form SelectedSegment => this.OfType<Form>().ElementAtOrDefault(SelectedIndex);

    public void SwitchToIndex(int index)
    {
        if (index == SelectedIndex)
            return;
        SelectedSegment?.RaiseHide();
        SelectedIndex = index;
        SelectedSegment?.RaiseShow();
    }
}

/// The list view that draws a form; nothing of it is used from shared code.
public static class FormListView
{
}

using System;
using System.Collections.Generic;

namespace BrabeTia.InputForm;

/// Base of every item a form shows: a named row with optional summary, icon and domain data.
public class FormItem
{
    /// Type names of items with their own Android views; an item's ViewType is its index here.
    public static List<string> ViewTypes = new List<string>();

    public FormItem()
    {
    }

    public FormItem(string name)
    {
        Name = name;
    }

    public string Name { get; set; }
    public virtual string Summary { get; set; }
    public bool LongSummary { get; set; }
    public object Data { get; set; }
    public char Icon { get; set; }
    public bool Enabled { get; set; } = true;
    public bool Visible { get; set; } = true;

    /// The container holding this item (a form or a group), null when not added anywhere.
    public CompositeItem Parent { get; internal set; }

    /// The form holding this item, directly or through groups.
    public virtual Form ParentForm => Parent as Form ?? Parent?.ParentForm;

    /// The value as the row shows it; null for items without a value.
    public virtual string ValueText => null;

    /// What a user's tap does; plain rows do nothing.
    public virtual void Tap()
    {
    }

    /// Takes a value typed by the user; false when the item takes no input or the text is no valid value.
    public virtual bool Input(string text) => false;

    /// Android rendering: items without an own view are drawn by the host from Name and Summary.
    public virtual ViewConnector CreateViewConnector(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container) => null;

    public virtual bool ConnectorsAreReusable => true;

    public virtual int ViewType => ViewTypes.IndexOf(GetType().ToString());

    public abstract class ViewConnector
    {
        protected abstract void Attach(FormItem target);
        protected abstract void Detach();
        public abstract Android.Views.View View { get; }
    }
}

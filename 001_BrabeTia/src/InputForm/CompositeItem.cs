/*
 * Keeps an ordered list of child items, links each child back through Parent and reports changes
 * as index-and-count ranges. Every add and insert goes through InsertRange and every remove
 * through RemoveRange, so the per-item hooks ItemAdded and ItemRemoved, which subclasses override,
 * run for each change, and RangeInserted or RangeRemoved fires once per non-empty batch. Leaves
 * flattens nested composites so searches reach items inside groups and sub-forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia.InputForm;

/// An ordered list of items; base of groups and forms. Enumerating yields the items.
public class CompositeItem : LabelItem, IEnumerable<FormItem>
{
    const int DefaultSpacing = 10;

    readonly List<FormItem> items = new List<FormItem>();

    /// Index and count of items added or removed.
    public event Action<int, int> RangeInserted = delegate { };
    public event Action<int, int> RangeRemoved = delegate { };

    public CompositeItem()
    {
    }

    public CompositeItem(string name) : base(name)
    {
    }

    /// A copy, so callers may change the composite while walking it.
    public List<FormItem> Items => items.ToList();

    public int Count => items.Count;

    public void Add(FormItem item) => Insert(items.Count, item);

    public void AddAll(IEnumerable<FormItem> newItems) => InsertRange(items.Count, newItems);

    public void AddAll(params FormItem[] newItems) => InsertRange(items.Count, newItems);

    public void Insert(int index, FormItem item) => InsertRange(index, new[] { item });

    public void InsertRange(int index, IEnumerable<FormItem> newItems)
    {
        // The input is read once into a list, so a lazy sequence is not enumerated twice and the
        // reported count matches what was inserted.
        var list = newItems.ToList();
        items.InsertRange(index, list);
        foreach (var item in list)
        {
            // Parent is set before ItemAdded, so a hook can already reach ParentForm through the
            // new item.
            item.Parent = this;
            ItemAdded(item);
        }
        if (list.Count > 0)
            RangeInserted(index, list.Count);
    }

    public void AddHeadline(string text) => Add(new HeadlineItem(text));

    public void AddSpacing() => Add(new SpaceItem(DefaultSpacing));

    /// Null and items not held here are ignored.
    public void Remove(FormItem item)
    {
        int index = item == null ? -1 : items.IndexOf(item);
        if (index >= 0)
            RemoveRange(index, 1);
    }

    public void RemoveAt(int index) => RemoveRange(index, 1);

    public void RemoveAll(IEnumerable<FormItem> toRemove)
    {
        foreach (var item in toRemove.ToList())
            Remove(item);
    }

    public void RemoveRange(int index, int count)
    {
        // The removed items are copied out first so they can still be visited after the list
        // shrinks; an index or count outside the list throws.
        var removed = items.GetRange(index, count);
        items.RemoveRange(index, count);
        foreach (var item in removed)
        {
            // An item that was since added to another composite keeps that newer Parent.
            if (item.Parent == this)
                item.Parent = null;
            ItemRemoved(item);
        }
        if (count > 0)
            RangeRemoved(index, count);
    }

    public void Clear()
    {
        if (items.Count > 0)
            RemoveRange(0, items.Count);
    }

    public bool Contains(FormItem item) => items.Contains(item);

    public int IndexOf(FormItem item) => items.IndexOf(item);

    public List<FormItem> FindAll(Predicate<FormItem> match) => items.FindAll(match);

    /// Items of this composite and of the composites inside it, depth first.
    internal IEnumerable<FormItem> Leaves()
    {
        foreach (var item in items)
        {
            // A nested composite is not yielded itself, only what lies inside it: for [A, Group[B,
            // C], D] the result is A, B, C, D.
            if (item is CompositeItem composite)
                foreach (var inner in composite.Leaves())
                    yield return inner;
            else
                yield return item;
        }
    }

    /// <summary>
    /// Runs once per item, after the item is in the list and parented; does nothing here.
    /// </summary>
    protected virtual void ItemAdded(FormItem item)
    {
    }

    protected virtual void ItemRemoved(FormItem item)
    {
    }

    public IEnumerator<FormItem> GetEnumerator() => items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// A titled block of items inside a form.
public class GroupItem : CompositeItem
{
    public GroupItem()
    {
    }

    public GroupItem(string name) : base(name)
    {
    }

    public string Header { get; set; }
    public bool HeaderShowsError { get; set; }
    public string Footer { get; set; }
}

/// Header row of the app menu.
public class MenuHeadlineItem : FormItem
{
}

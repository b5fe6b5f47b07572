/*
 * Exercises the form library the screens rest on: selections, nested forms, opening and closing
 * forms, change events, bounds, filtering, a timer and the drawing of an icon glyph. Each test
 * builds its own forms and items, so nothing is shared between tests except the static
 * SharedApp.Context set in the last one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia.InputForm;
using Xunit;

namespace Tests
{
	/// The form rules the screens rest on (BrabeTia.InputForm).
	public class InputFormTests
	{
		/// <summary>
		/// SetSelection is not public, so this subclass only exposes it to the test.
		/// </summary>
		class Options : SimpleSelectionDependingGroup
		{
			public Options(string name) : base(name) { }
			public void Choose(Func<SelectableItem, bool> match) => SetSelection(match);
		}

		/// <summary>
		/// Each item gets the name "Name " plus its data, so "a" becomes an item named "Name a"
		/// with data "a".
		/// </summary>
		static List<SelectableItem> Items(params string[] data) => data.Select(d => new SelectableItem("Name " + d, d)).ToList();

		[Fact]
		public void SingleSelectionPreselectsFirstAndSelectsByData()
		{
			var items = Items("a", "b", "c");
			// With no item chosen, the first item is preselected and marked Selected.
			var selection = new SingleSelectionItem("Wahl", items);
			Assert.Same(items[0], selection.CurrentSelection);
			Assert.True(items[0].Selected);
			Assert.Equal("Name a", selection.Summary);

			SelectableItem reported = null;
			selection.ValueChanged += i => reported = i;
			// Selecting by data raises ValueChanged with the new item and clears the old one's
			// flag; unknown data returns false and keeps the current choice.
			Assert.True(selection.Select("c"));
			Assert.Same(items[2], reported);
			Assert.False(items[0].Selected);
			Assert.False(selection.Select("x"));
			Assert.Same(items[2], selection.CurrentSelection);

			// Setting Selected on an item directly also moves CurrentSelection, without calling
			// Select.
			items[1].Selected = true;
			Assert.Same(items[1], selection.CurrentSelection);
			// A selection with no options has no current item rather than throwing.
			Assert.Null(new SingleSelectionItem("leer", new List<FormItem>()).CurrentSelection);
		}

		[Fact]
		public void SingleSelectionFindsOptionsInNestedForms()
		{
			var crop = new Form("Frucht");
			// The options live inside a nested form and are added after construction, yet Select
			// still finds them; removing the form takes its item out of the selection.
			var selection = new SingleSelectionItem("Sorte", new List<Form> { crop });
			Assert.Null(selection.CurrentSelection);
			var variety = new SelectableItem("Sorte 1", "s1");
			crop.Add(variety);
			Assert.True(selection.Select(i => Equals(i.Data, "s1")));
			Assert.Same(variety, selection.CurrentSelection);
			selection.Remove(crop);
			Assert.Null(selection.CurrentSelection);
		}

		[Fact]
		public void RemovingAnAbsentItemDoesNothing()
		{
			var form = new Form("f");
			var kept = new LabelItem("kept");
			form.Add(kept);
			int removals = 0;
			form.RangeRemoved += (_, _) => removals++;
			// Removing an item that is not in the form, or null, leaves the count alone and raises
			// no RangeRemoved.
			form.Remove(new LabelItem("other"));
			form.Remove(null);
			Assert.Equal(1, form.Count);
			Assert.Equal(0, removals);
			Assert.Equal(-1, form.IndexOf(new LabelItem("x")));
			form.Remove(kept);
			Assert.Equal(1, removals);
			// A removed item no longer points at the form.
			Assert.Null(kept.Parent);
		}

		[Fact]
		public void ItemsKeepOrderAndKnowTheirForm()
		{
			var form = new Form("f");
			var group = new GroupItem("g");
			var a = new LabelItem("a");
			form.Add(group);
			group.AddAll(a, new LabelItem("b"));
			// Insert at 0 puts the headline before the items added earlier, giving the order h, a,
			// b.
			group.Insert(0, new HeadlineItem("h"));
			form.AddHeadline("Kopf");
			Assert.Same(form, a.ParentForm);
			Assert.Equal(new[] { "h", "a", "b" }, group.Select(i => i.Name));
			Assert.True(form.Contains(group));
			// AddHeadline appends, so the headline lands at index 1 after the group.
			Assert.IsType<HeadlineItem>(form.Items[1]);
			form.Clear();
			Assert.Equal(0, form.Count);
		}

		[Fact]
		public void ClosingAFormClosesTheFormsOpenedAboveIt()
		{
			var root = new Form("root");
			var chooser = new Form("chooser");
			var add = new Form("add");
			var log = new List<string>();
			chooser.Exit += () => log.Add("chooser exit");
			add.Exit += () => log.Add("add exit");
			root.Show += () => log.Add("root show");

			root.Open(chooser);
			chooser.Open(add);
			Assert.Same(root, add.ParentForm.ParentForm);
			chooser.Close();
			// Closing the chooser first exits the form opened above it, then the chooser itself,
			// and only then shows root again.
			Assert.Equal(new[] { "add exit", "chooser exit", "root show" }, log);
			Assert.Null(root.OpenedForm);
			Assert.False(add.IsOpen);

			log.Clear();
			// TryClose on a form that is already closed raises nothing.
			chooser.TryClose();
			Assert.Empty(log);
		}

		[Fact]
		public void OpeningFromALowerFormReplacesWhatIsAbove()
		{
			var root = new Form("root");
			var first = new Form("first");
			var second = new Form("second");
			root.Open(first);
			first.Open(new Form("above"));
			// Opening from root while first has a form open above it closes that whole stack.
			root.Open(second);
			Assert.False(first.IsOpen);
			Assert.Same(second, root.OpenedForm);
		}

		[Fact]
		public void AValueSetFromCodeRaisesItsChangeEventAtOnce()
		{
			var entry = new DoubleEntryItem("Menge", 1);
			var seen = new List<double>();
			entry.ValueChanged += () => seen.Add(entry.Value);
			// Setting Value from code raises ValueChanged at once, with the new value already
			// readable inside the handler.
			entry.Value = 2.5;
			Assert.Equal(new[] { 2.5 }, seen);

			var item = new SelectableItem("s");
			int changes = 0;
			item.SelectionChanged += _ => changes++;
			item.Selected = true;
			Assert.Equal(1, changes);

			var dates = new DoubleDateItem("von", DateTime.Today, "bis", DateTime.Today);
			bool right = false;
			dates.RightDateValueChanged += () => right = true;
			dates.RightDate = DateTime.Today.AddDays(1);
			Assert.True(right);
		}

		[Fact]
		public void UserInputRespectsBounds()
		{
			var entry = new DoubleEntryItem("Keimfähigkeit") { LowerBound = 0, UpperBound = 100 };
			// Out-of-range input is accepted and clamped to UpperBound, so 150 becomes 100; text
			// that is not a number returns false and keeps the value.
			Assert.True(entry.Input("150"));
			Assert.Equal(100, entry.Value);
			Assert.False(entry.Input("viel"));
			Assert.Equal(100, entry.Value);
		}

		[Fact]
		public void MultiSelectionKeepsTheChosenSetAlsoInNestedForms()
		{
			var chooser = new MultiSelectionItem("Schläge");
			var top = Items("a", "b");
			var group = new Form("Gruppe");
			var inner = new SelectableItem("c", "c");
			group.Add(inner);
			chooser.AddAll(top);
			chooser.Add(group);
			var added = new List<SelectableItem>();
			chooser.SelectionAdded += added.Add;

			top[1].Selected = true;
			inner.Selected = true;
			// Selected items come back top-level first, then those in nested forms, and
			// SelectionAdded fires in the same order.
			Assert.Equal(new[] { top[1], inner }, chooser.FindSelectedItems());
			Assert.Equal(new[] { top[1], inner }, added);
			Assert.Same(inner, chooser.FindLeave(i => Equals(i.Data, "c")));
		}

		[Fact]
		public void TappingASelectableItemInASingleSelectionChoosesItAndCloses()
		{
			var root = new Form("root");
			var items = Items("a", "b");
			var selection = new SingleSelectionItem("Wahl", items);
			root.Add(selection);
			// Tapping the selection opens its list; tapping an item chooses it and closes the
			// list.
			selection.Tap();
			Assert.True(selection.IsOpen);
			items[1].Tap();
			Assert.Same(items[1], selection.CurrentSelection);
			Assert.False(selection.IsOpen);
		}

		[Fact]
		public void SelectionDependingGroupFollowsItsChooser()
		{
			var group = new Options("Maschinen");
			var items = Items("a", "b", "c");
			group.Chooser.AddAll(items);
			int inserted = 0;
			group.RangeInserted += (_, count) => inserted += count;

			// The chooser's selection is mirrored as group entries: choosing all but "b" inserts
			// two entries, a and c.
			group.Choose(i => (string)i.Data != "b");
			Assert.Equal(new object[] { "a", "c" }, group.Select(e => e.Data));
			Assert.Equal(2, inserted);

			items[0].Selected = false;
			// Changing the chooser item directly does not update the group;
			// UpdateEntriesFromChooser must be called to drop "a".
			group.UpdateEntriesFromChooser();
			Assert.Equal(new object[] { "c" }, group.Select(e => e.Data));
		}

		[Fact]
		public void FilterableFormFiltersByText()
		{
			var form = new FilterableForm("Mittel");
			form.AddAll(new LabelItem("Kalkammonsalpeter"), new LabelItem("Harnstoff", "Stickstoff"), new LabelItem("Kali"));
			// The filter also matches the second text of an item, ignoring case: "stick" finds
			// Harnstoff through "Stickstoff".
			form.Filter = "stick";
			Assert.Equal(new[] { "Harnstoff" }, form.FilteredItems.Select(i => i.Name));
			form.Filter = "";
			Assert.Equal(3, form.FilteredItems.Count);
		}

		[Fact]
		public void TimerCountsFromItsLastTickAndStopsClean()
		{
			var item = new DatumDauerItem("DatumDauer");
			// Resuming from half an hour ago makes the duration count from that tick, so it reads
			// about 30 minutes at once.
			item.Resume(DateTime.Now.AddMinutes(-30));
			Assert.True(item.IsTimerRunning);
			Assert.InRange(item.DurationValue.TotalMinutes, 29.9, 31);
			bool stopped = false;
			item.Stopped += () => stopped = true;
			item.Stop();
			Assert.True(stopped);
			Assert.Null(item.LastTick);
			Assert.False(item.IsTimerRunning);
		}

		[Fact]
		public void IconGlyphIsDrawnInTheMiddleOfTheCanvas()
		{
			// The context is only created if no earlier test did, and the main colour gets a value
			// so Draw can look it up.
			BrabeTia.SharedApp.Context ??= new Android.Content.Context();
			BrabeTia.SharedApp.Context.Resources.Colors[BrabeTia.Droid.Resource.Color.maincolor] = default;
			var canvas = new Android.Graphics.Canvas { Width = 100, Height = 100 };
			new BrabeTia.Droid.IconDrawable('x').Draw(canvas);
			var (_, x, y, paint) = canvas.DrawnTexts.Single();
			// On a 100 by 100 canvas the glyph must be centred: x plus 0.3 and y minus 0.35 of the
			// text size must land at about 50; for size 20, x is near 44 and y near 57.
			Assert.InRange(x + paint.TextSize * 0.3f, 49, 51);
			Assert.InRange(y - paint.TextSize * 0.35f, 49, 51);
		}
	}
}

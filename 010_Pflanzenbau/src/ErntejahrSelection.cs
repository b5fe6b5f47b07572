/*
 * Offers harvest years as a single selection and remembers the last chosen year in a storage group
 * named by the edit group key. Update replaces the options without saving, then restores the
 * remembered year or falls back to DefaultErntejahr or the first option. Choosing a year writes
 * its name through ErntejahrSelectionPersistence, and a reset message deletes the stored year.
 */
using BrabeTia.InputForm;
using ManagementBase;
using System.Linq;
using System.Collections.Generic;

namespace Pflanzenbau
{
    public class ErntejahrSelection : SingleSelectionItem
    {
		private readonly ErntejahrSelectionPersistence persistence;

		public ErntejahrSelection(string editGroupKey = "ErntejahrSelection") : base(Translate.Erntejahr, new List<SelectableItem>())
		{
			persistence = new ErntejahrSelectionPersistence(editGroupKey);
			ValueChanged += Save;
		}

		public void Update(IEnumerable<string> items)
		{
			ReplaceOptions(items);
			UpdateSelection();
		}

		private void ReplaceOptions(IEnumerable<string> items)
		{
			// Save is detached while the options are rebuilt, so any change events raised by Clear
			// or AddAll cannot overwrite the stored year that UpdateSelection reads afterwards.
			ValueChanged -= Save;
			Clear();
			AddAll(items.Select(i => new SelectableItem(i, SelectableItem.SelectionStyle.DefaultSelection)));
			ValueChanged += Save;
		}

		private void UpdateSelection()
		{
			// Restores the remembered year if it is still among the options, otherwise falls back
			// to the default year or the first option.
			if (!Select(persistence.Value))
			{
				SetDefaultSelection();
			}
		}

		/// <summary>
		/// Selects the option with this exact name and returns false for null or for a name that is
		/// not among the options.
		/// </summary>
		private bool Select(string itemName)
		{
			if (itemName == null)
			{
				return false;
			}
			SelectableItem selectableItem = (from i in this.OfType<SelectableItem>() where i.Name == itemName select i).FirstOrDefault();
			if (selectableItem != null)
			{
				selectableItem.Selected = true;
				return true;
			}
			return false;
		}

		/// <summary>The year chosen when none is remembered, if it is among the options (e.g. the current one).</summary>
		public string DefaultErntejahr;

		protected virtual void SetDefaultSelection()
		{
			// Uses the first option when DefaultErntejahr is null or not among the options; with
			// no options nothing is selected.
			SelectableItem selectableItem = this.OfType<SelectableItem>().FirstOrDefault(i => i.Name == DefaultErntejahr) ?? this.OfType<SelectableItem>().FirstOrDefault();
			if (selectableItem != null)
			{
				selectableItem.Selected = true;
			}
		}

		private void Save(SelectableItem item)
		{
			persistence.Value = item?.Name;
		}
	}

	public class ErntejahrSelectionPersistence
	{
		const string yearKey = "last-year";

		private readonly PerpetualEngine.Storage.SimpleStorage store;

		public ErntejahrSelectionPersistence(string editGroupKey)
		{
			store = PerpetualEngine.Storage.SimpleStorage.EditGroup(editGroupKey);
			// Each instance subscribes its own handler, which deletes only the year stored under
			// its own group.
			MessageBus.OnResetKopplung += () => store.Delete(yearKey);
		}

		public string Value
		{
			// Returns null when no year has been stored yet.
			get => store.Get<string>(yearKey, null);
			set => store.Put(yearKey, value);
		}

	}
}

/*
 * Base for form groups whose entries are picked in a chooser and exposed as a list of references
 * of type T; chooser items and entry forms are matched by the Id of their Stammdatum data.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine.Storage;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public abstract class DocumentationResourceSelection<T> : SelectionDependingGroup, IResourceSelection<T>
	{
		public abstract List<T> References { get; set; }
		
		protected DocumentationResourceSelection(string name) : this(name, true)
		{
		}

		protected DocumentationResourceSelection(string name, bool useOkButtonFunktionality) : base(name, useOkButtonFunktionality)
		{
		}

		public void AddToReferences(T reference)
		{
			// Reads the list through the getter and writes it back through the setter, so
			// subclasses whose getter builds a fresh list still apply the addition.
			var list = References;
			list.Add(reference);
			References = list;
		}

		public virtual bool Update()
		{
			return false;
		}

		protected virtual void UpdateChooser()
		{
		}

		public static void AddNewResourceFormActionItem(Form form, Action action)
		{
			// Pads with blank items so that inserting at index 2 cannot fail; on an empty list,
			// two placeholders come first and the add action becomes the third item.
			while (form.FormActionItems.Count < 2)
				form.FormActionItems.Add (new ActionItem (" ") { Icon = ' '});
			var item = new ActionItem(Translate.Anlegen) { Tapped = action, Icon = AppIcon.add_dark};
			form.FormActionItems.Insert(2, item);
		}

		protected override SelectableItem FindCorrespondingSelectableItem(Form entry)
		{
			return Chooser.FindLeave(i => AsStammdatum(i.Data)?.Id == AsStammdatum(entry.Data).Id) as SelectableItem;
		}

		private Stammdatum AsStammdatum(object data)
		{
			return data as Stammdatum;
		}
	}
}

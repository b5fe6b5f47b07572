/*
 * Manages a person selection for a documentation form. A chooser is filled from
 * DataRetriever.GetPeople, and each chosen person becomes a PersonItem entry. References reads and
 * writes PersonReference data through those entries. InitialFlächeHa and InitialArbeitszeit seed
 * each new entry, while FieldSizeChanged and TaskDurationChanged push later changes into every
 * existing entry. Update refreshes the chooser and entries from current people data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using PerpetualEngine;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
	public class PersonenSelection : DocumentationResourceSelection<PersonReference>
	{
		public Func<double> InitialFlächeHa;
		public Func<TimeSpan> InitialArbeitszeit;
		private List<PersonReference> personenReferenceForCreateEntry;

		public PersonenSelection() : base(Translate.Personen) {
			CreateChooser();
		}

		#region Responsive choosing functionality.

		public override List<PersonReference> References
		{
			get
			{
				return PersonItems.Select(i => i.PersonReference).ToList();
			}
			set
			{
				// Selection by PersonId runs first. The loop then gives each PersonItem the
				// reference whose id matches its person, or null when value has no match.
				SetSelection(i => value.Any(v => v.PersonId == (i.Data as Person).Id));
				foreach (var item in PersonItems)
				{
					var reference = value.Find(s => s.PersonId == item.Person.Id);
					item.PersonReference = reference;
				}
			}
		}

		public List<PersonItem> PersonItems
		{
			get
			{
				return Items.OfType<PersonItem>().ToList();
			}
		}

		#endregion
		#region Form Building

		protected override FormItem CreateEntry(object data) {
			var entryData = data as Person;

			var item = new PersonItem(entryData);

			// Both delegates are optional, and a null one leaves PersonItem's own value in place.
			if (InitialFlächeHa != null) {
				item.FieldSize = InitialFlächeHa();
			}

			if (InitialArbeitszeit != null) {
				item.TaskDuration = InitialArbeitszeit();
			}

			return item;
		}

		private void CreateChooser()
		{
			Chooser.Name = Translate.Personen;
			Chooser.Exit += UpdateEntriesFromChooser;
			UpdateChooser();
		}

		protected override void UpdateChooser()
		{
			// A snapshot taken before Clear lets a person already listed keep its existing
			// SelectableItem object, matched by EqualsIdentifier. Only new people get fresh items.
			var selection = Chooser.Cast<SelectableItem>().ToList();
			Chooser.Clear();
			foreach (var person in DataRetriever.GetPeople()) {
				var previous = selection.FirstOrDefault(i => (i.Data as Person).EqualsIdentifier(person));
				if (previous == null) {
					Chooser.Add(CreateSelectableItem(person));
				}
				else {
					UpdateSelectableItem(previous, person);
					Chooser.Add(previous);
				}
			}
		}

		private SelectableItem CreateSelectableItem(Person person)
		{
			var item = new SelectableItem(person.DisplayableName());
			item.Data = person;
			return item;
		}

		private void UpdateSelectableItem(SelectableItem item, Person person)
		{
			item.Name = person.DisplayableName();
			item.Data = person;
		}

		#endregion
		#region API for Quick Save

		public override bool Update()
		{
			UpdateChooser();

			var removedItem = false;

			var people = DataRetriever.GetPeople();

			// The entries are copied with ToList, so Remove inside the loop does not change the
			// sequence being iterated. The method returns true when at least one entry whose
			// person no longer exists was closed and removed.
			foreach (var item in this.Cast<PersonItem>().ToList()) {
				var person = people.FirstOrDefault(p => p.EqualsIdentifier(item.Person));

				if (person != null) {
					item.Update(person);
				}
				else {
					item.TryClose();
					Remove(item);
					removedItem = true;
				}
			}

			return removedItem;
		}

		public void FieldSizeChanged(double size)
		{
			this.OfType<PersonItem>().ForEach(i => i.FieldSize = size);
		}

		public void TaskDurationChanged(TimeSpan duration)
		{
			this.OfType<PersonItem>().ForEach(i => i.TaskDuration = duration);
		}

		#endregion
	}
}

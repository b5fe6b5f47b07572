/*
 * Lets the user pick which person a record is assigned to, with an "Alle" entry that clears the
 * assignment. PersonSelectionItem writes every choice straight into the shared User's Id.
 * UserOptions hides the selector when there is at most one person, and it rebuilds the list on
 * each update.
 */
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Pflanzenbau.Dokumentation
{
    public class PersonSelectionItem : SingleSelectionItem
    {
        private User user;
        /// <summary>
        /// Sentinel entry for "Alle", recognised by reference and carrying no Person data.
        /// </summary>
        private SelectableItem allocateToAll;

        public Action<string> PersonIdChanged = (string personId) => { };

        public PersonSelectionItem(User user) : base(Translate.ZugewiesenAn,
            Enumerable.Empty<FormItem>())
        {
            this.user = user;
            this.allocateToAll = new SelectableItem(Translate.Alle);
            ValueChanged += PersistSelection;
        }

        public void Refresh(List<Person> people)
        {
            // The handler is detached so that rebuilding and preselecting do not trigger
            // PersistSelection. The final choice is then persisted once, explicitly.
            ValueChanged -= PersistSelection;
            Clear();
            AddAll(
                people.Select(p => new SelectableItem(p.Name, p))
                    .Prepend(allocateToAll)
            );
            // The first item whose person Id equals user.Id is preselected. When user.Id is null,
            // the "Alle" item (its Data is null) matches first because it is prepended.
            var selection = this.OfType<SelectableItem>()
                .FirstOrDefault(i => (i.Data as Person)?.Id == user.Id) ?? allocateToAll;
            selection.Selected = true;
            ValueChanged += PersistSelection;
            PersistSelection(selection);
        }

        private void PersistSelection(SelectableItem item)
        {
            if(item == allocateToAll)
            {
                user.Id = null;
                return;
            }
            var person = item.Data as Person;
            // Every item except "Alle" was built with a Person, so person is set here.
            user.Id = person.Id;
        }

        private bool IsUser(SelectableItem i)
        {
            return (i.Data as Person)?.Id == user.Id;
        }
    }

    public class UserOptions
    {
        private PersonSelectionItem personSelection;
        private User user;

        public UserOptions(User user)
        {
            this.user = user;
            this.personSelection = new PersonSelectionItem(user);
        }

        public FormItem View => personSelection;

        public void Update(List<Person> people)
        {
            // With zero or one person, the selector is hidden and the assignment is cleared.
            // Refresh still runs and selects "Alle".
            if (people.Count() <= 1)
            {
                personSelection.TryClose();
                personSelection.Visible = false;
                user.Id = null;
            }
            else
            {
                personSelection.Visible = true;
            }
            personSelection.Refresh(people);
        }
    }
}

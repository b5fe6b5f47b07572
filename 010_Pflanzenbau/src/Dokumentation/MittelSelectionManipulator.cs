/*
 * Brings a form's selectable items in line with a current list of Mittel. Items whose Mittel is no
 * longer listed are removed, and existing ones are refreshed through the representation. Missing
 * ones are inserted after the leading non-selectable entries. New items for Mittel already chosen
 * in the selection start selected and disabled. LabelRepresentation splits a text into a short
 * name and a summary and writes both to a LabelItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using ManagementBase;
using ManagementBase.Data;
using Pflanzenbau.Util;

namespace Pflanzenbau.Dokumentation
{
    public class MittelSelectionManipulator
    {
        MittelSelectionRepresentation mittelRepresentation;

        public MittelSelectionManipulator(MittelSelectionRepresentation mittelRepresentation)
        {
            this.mittelRepresentation = mittelRepresentation;
        }

        public void AddOrUpdateMittel(MittelSelection selection, Form mittelForm, List<Mittel> mittelList)
        {
            RemoveDeletedMittel(mittelForm, mittelList);

            // Counts the non-selectable entries, which are assumed to come first. With two header
            // items, list index 0 is inserted at position 2.
            int offset = FirstValidInsertingIndex(mittelForm);

            for (int i = 0; i < mittelList.Count; i++)
            {
                Mittel mittel = mittelList[i];
                // Items are matched to Mittel by Id, not by reference.
                SelectableItem item = mittelForm.OfType<SelectableItem>().FirstOrDefault(s => (s.Data as Mittel).Id == mittel.Id);
                
                if (item != null)
                {
                    mittelRepresentation.Update(item, mittel);
                }
                else
                {
                    // Existing items keep their position, and only missing ones go in at their
                    // list index shifted by the offset.
                    mittelForm.Insert(i + offset, CreateItem(selection, mittel));
                }
            }
        }

        int FirstValidInsertingIndex(Form form)
        {
            return form.Count(i => !(i is SelectableItem));
        }

        void RemoveDeletedMittel(Form form, List<Mittel> mittel)
        {
            var toDelete = form.Where(i => i.Data is Mittel).Where(i => !mittel.Any(m => (i.Data as Mittel).Id == m.Id)).ToList();
            form.RemoveAll(toDelete);
        }

        SelectableItem CreateItem(MittelSelection selection, Mittel mittel)
        {
            var item = new SelectableItem("");
            mittelRepresentation.Update(item, mittel);

            // A Mittel that already has a MittelItem in the selection is shown checked and cannot
            // be toggled.
            if (selection.Any(mi => (mi as MittelItem).MittelReference.MittelId == mittel.Id))
            {
                item.Selected = true;
                item.Enabled = false;
            }

            selection.Chooser.SubscribeToSelectionChanged(item);
            item.Tapped += selection.ShowMittelItem;
            return item;
        }
    }

    public class LabelRepresentation
    {
        public string Name { get; private set; }
        public string Summary { get; private set; }

        public LabelRepresentation (string text)
        {
            // Whitespace is collapsed before splitting. "Super   Mittel 250 EC Flüssig" gives Name
            // "Super Mittel 250" and Summary "EC Flüssig".
            string[] split = Regex.Replace(text, "\\s+", " ").Trim().Split(' ');
            Name =  String.Join(" ", split.Take(3));
            Summary = String.Join(" ", split.Skip(3));
        }

        public LabelRepresentation AppendToSummary(string postFix)
        {
            // Appends with a comma separator. An empty summary with "Herbizid" gives "Herbizid",
            // while "EC" gives "EC, Herbizid".
            Summary = (string.IsNullOrEmpty(Summary) ? "" : Summary + ", ") + postFix;
            return this;
        }

        public LabelRepresentation WriteTo(LabelItem item)
        {
            item.Name = Name;
            item.Summary = Summary;
            return this;
        }
    }
}

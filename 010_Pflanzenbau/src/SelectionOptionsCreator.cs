/*
 * Turns domain lists into selectable items and forms for input screens, each item showing a name
 * and carrying the object or id as Data. All methods are static.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using Pflanzenbau.Data;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
    public class SelectionOptionsCreator : BrabeTia.SelectionOptionsCreator
    {
        public static List<SelectableItem> FromFirms(List<Betrieb> firms)
        {
            return firms.Select(f => new SelectableItem(f.Name, f)).ToList();
        }

        /// <summary>
        /// Builds one sub-form per Frucht, keyed by Frucht Id, and puts each Sorte into the form of
        /// its FruchtId. A Sorte whose FruchtId matches no Frucht is dropped. A duplicate Frucht Id
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static List<Form> FromSorten(List<Frucht> früchte, List<Sorte> sorten)
        {
            var forms = new Dictionary<string, Form>();

            früchte.ForEach(f => forms.Add(f.Id, new Form(f.Name) {Data = f}));
            sorten.ForEach(s =>
            {
                if (!forms.ContainsKey(s.FruchtId))
                    return;

                forms[s.FruchtId].Add(new SelectableItem(s.Name, s));
            });

            return forms.Values.ToList();
        }

        public static List<SelectableItem> FromFrüchte(List<Frucht> früchte)
        {
            return früchte.Select(f => new SelectableItem(f.Name, f)).ToList();
        }

        public static IEnumerable<FormItem> FromDictionary (Dictionary<string, string> idToNameMapping)
        {
            // The dictionary value is shown as text and the key becomes the item's Data.
            return idToNameMapping.Select(i => new SelectableItem(i.Value, i.Key)).ToList();
        }

        public static List<SelectableItem> FromSchläge(List<Schlag> schläge)
        {
            return schläge.Select(s => new SelectableItem(s.Name, s)).ToList();
        }
    }
}

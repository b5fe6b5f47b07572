/*
 * Base for showing Mittel in label items. Subclasses supply the representation, and Update writes
 * it into an item and attaches the Mittel as Data.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;

namespace Pflanzenbau.Util
{
	public abstract class MittelSelectionRepresentation

	{
        public abstract LabelRepresentation CreateLabelRepresentation(Mittel mittel);

        /// <summary>
        /// This returns a new list, and the input keeps its order.
        /// </summary>
        public List<Mittel> Sort(List<Mittel> mittel)
        {
            return mittel.OrderBy(m => m.Name).ToList();
        }

        public void Update(LabelItem item, Mittel mittel)
        {
            CreateLabelRepresentation(mittel).WriteTo(item);
            item.Data = mittel;
        }
	}
}

/*
 * Gives the CAS variant's Mittel selection items a label made only of the Mittel's name.
 */
using Pflanzenbau.Data;
using Pflanzenbau.Util;

namespace Pflanzenbau.Dokumentation
{
    public class MittelSelectionRepresentationCAS : MittelSelectionRepresentation
    {
        public override LabelRepresentation CreateLabelRepresentation(Mittel mittel)
        {
            return new LabelRepresentation(mittel.Name);
        }
    }
}

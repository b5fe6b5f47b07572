/*
 * Named group referencing Schlag entries by string id; SchlagIds stays null until assigned.
 */
using System.Collections.Generic;

namespace Pflanzenbau.Data
{
    public class SchlagGruppe
    {
        public SchlagGruppe() { }
        public string Name { get; set; }

        public List<string> SchlagIds { get; set; }
    }
}

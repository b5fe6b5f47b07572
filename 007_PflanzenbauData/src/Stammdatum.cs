/*
 * Defines Stammdatum, a record with Id, UUID and Name, and SchlagGruppe, which names a group and
 * lists its member SchlagIds.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Pflanzenbau.Data.Interfaces;

namespace Pflanzenbau.Data
{
    public class Stammdatum : IIdentifiable
    {
        public string Id { get; set; }

        public string UUID { get; set; }

        public string Name { get; set; }
    }

    public class SchlagGruppe
    {
        public SchlagGruppe() { }

        public string Name { get; set; }

        public List<string> SchlagIds { get; set; }
    }
}

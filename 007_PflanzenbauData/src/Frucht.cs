/*
 * A Stammdatum entry with Nummer, Kuerzel, Farbe and unit references. The seed unit is referenced
 * by a string id and the harvest unit by a nullable int, each next to an embedded Einheit.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Frucht : Stammdatum
    {
        // Properties
        public string Nummer { get; set; }
        public string Kuerzel { get; set; }
        public Nullable<int> Farbe { get; set; }
        public string EinheitIdSaatgut { get; set; }
        public Einheit EinheitSaatgut { get; set; }
        public Nullable<int> EinheitIdErnteHP { get; set; }
        public Einheit EinheitErnteHP { get; set; }
        public string SowingType { get; set; }
        /// <summary>
        /// HarvestTypes is never created here, so it is null unless it is set.
        /// </summary>
        public List<string> HarvestTypes { get; set; }
    }
}

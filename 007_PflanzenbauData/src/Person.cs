/*
 * A Stammdatum entry with name, address and contact fields, an optional BetriebId, the
 * IsDocumentationResource flag and an embedded Leistungseinheit.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Person : Stammdatum
    {
        public string Vorname {get; set; }
        public string Titel {get; set; }
        public string Strasse {get; set; }
        public string Ort {get; set; }
        public string Plz {get; set; }
        public string Telefon {get; set; }
        public string Fax {get; set; }
        public string Email {get; set; }
        /// <summary>
        /// BetriebId is a nullable int here, while on Schlag it is a string.
        /// </summary>
        public Nullable<int> BetriebId {get; set; }
        public bool IsDocumentationResource { get; set; }
        public Einheit Leistungseinheit { get; set; }
    }
}

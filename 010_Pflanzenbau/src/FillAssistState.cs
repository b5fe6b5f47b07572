/*
 * Holds JSON state with a Fassfüllung number and a list of FeldStatus entries, each with a
 * schlagId, an InArbeit flag and a Restfläche.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using Newtonsoft.Json;
using static System.FormattableString;

namespace Pflanzenbau
{
    public class FillAssistState
    {
        public double Fassfüllung { get; set; }
        [JsonIgnore]
        private List<FeldStatus> felder;
        public List<FeldStatus> Felder
        {
            get
            {
                // A null set through the setter or left by deserialization becomes an empty list
                // on the next read, so callers never get null.
                if (felder == null)
                {
                    felder = new List<FeldStatus>();
                }

                return felder;
            }
            set => felder = value;
        }

        public class FeldStatus
        {
            public string schlagId { get; set; }
            public bool InArbeit { get; set; }
            public double Restfläche { get; set; }
        }
    }
}

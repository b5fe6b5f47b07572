/*
 * LINQ helpers that filter and order Schlag sequences by harvest year, current crop, farm and the
 * app-wide sort setting. Filters and orderings run lazily, so the input is read only when the
 * result is enumerated. GetSorted reads the sort setting when it is called, not when the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pflanzenbau.Data;
using PerpetualEngine;
using BrabeTia;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
    static class DataRetrieverExtensions
    {
        public static IEnumerable<Schlag> GetCurrentSchläge(this IEnumerable<Schlag> input)
        {
            // The checked cast throws OverflowException if the current harvest year does not fit
            // in a short.
            return input.GetSchlägeMitErntejahr(checked((short)DataRetriever.ManagementData.AktuellesErntejahr));
        }

        public static IEnumerable<Schlag> GetSchlägeMitErntejahr(this IEnumerable<Schlag> input, short erntejahr)
        {
            return input.Where(s => s.Erntejahr == erntejahr);
        }

        public static IEnumerable<Schlag> GetSchlägeWithFrucht(this IEnumerable<Schlag> input, string fruchtId)
        {
            // A Schlag matches if any of its current crops has this FruchtId, so a field with
            // several crops can match several ids.
            return input.Where(s => s.AktuelleFruechte.Select(f => f.FruchtId).Contains(fruchtId));
        }

        public static IEnumerable<Schlag> GetSorted(this IEnumerable<Schlag> input)
        {
            // Any setting other than ByNumber falls back to ordering by name.
            if(SharedPflanzenbauApp.SchlagSortierung.Value == SchlagSortierung.Option.ByNumber)
            {
                return input.OrderBy(s => s.Nummer, new SchlagNummerComparer());
            }
            return input.OrderBy(s => s.Name);
        }

        public static IEnumerable<Schlag> GetSchlägeVonBetrieb(this IEnumerable<Schlag> input, string betriebId)
        {
            return input.Where(s => s.BetriebId == betriebId);
        }
    }
}

/*
 * Holds the activities for one documentation together with a TaskDuration item. AddTo places that
 * item into a parent form.
 */
using System.Collections.Generic;
using System.Linq;
using Pflanzenbau.Data;
using BrabeTia.InputForm;
using System;

namespace Pflanzenbau.Dokumentation
{
    public  class Details

    {
        private List<Taetigkeit> tätigkeiten;

        public Details(List<Taetigkeit> tätigkeiten)
        {
            this.tätigkeiten = tätigkeiten;
            this.DatumDauer = new TaskDuration();
        }

        public void AddTo(CompositeItem parent)
        {
            parent.Add(DatumDauer);
        }

        public DateTime? ErsteStartZeit { get; set; }
        public DateTime? LetzteStopZeit { get; set; }

        public TaskDuration DatumDauer;

        /// <summary>
        /// Returns the first activity, or null when the list is empty.
        /// </summary>
        public Taetigkeit Tätigkeit =>   tätigkeiten.FirstOrDefault();

    }
}

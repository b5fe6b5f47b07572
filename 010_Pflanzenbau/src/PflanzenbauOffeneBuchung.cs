/*
 * Models an open booking that keeps a documentation record, a resume timestamp and a list of
 * machine ids, and exposes an edit form built on demand. JSON serialization is opt-in, so only the
 * members marked JsonProperty are written. Reading JSON back goes through the JsonConstructor,
 * which copies any stored start and stop times into Data and restores the timer and the id list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using ManagementBase;

namespace Pflanzenbau
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PflanzenbauOffeneBuchung : PflanzenbauBuchungsState
    {
        /// <summary>
        /// Stays null until EditForm is first read or the form-taking constructor sets it.
        /// </summary>
        DokumentationsForm editForm;

        public DokumentationsForm EditForm
        {
            get
            {
                // The form is created once and given this booking, so later reads return the same
                // instance.
                if (editForm == null)
                {
                    editForm = new DokumentationsForm(this);
                }
                return editForm;
            }
            private set
            {
                editForm = value;
            }
        }

        private List<string> nonDeletableMachineIds;

        public PflanzenbauOffeneBuchung(PflanzenbauDokumentation data) : base(data, Guid.NewGuid().ToString())
        {

        }

        public PflanzenbauOffeneBuchung(PflanzenbauDokumentation data, string id) : base(data, id)
        {

        }

        /// <summary>
        /// Keeping the form here stops EditForm from building a second form for this booking.
        /// </summary>
        public PflanzenbauOffeneBuchung(DokumentationsForm dokuForm) : base(dokuForm.CreateDocumentation(), Guid.NewGuid().ToString())
        {
            EditForm = dokuForm;
        }

        public override bool IsRunning
        {
            get
            {
                // A null resume time counts as not running.
                return Timer_ResumeTime.HasValue;
            }
        }


        [JsonConstructor]
        public PflanzenbauOffeneBuchung(PflanzenbauDokumentation data, string id, DateTime? firstStartTime, DateTime? lastStopTime, DateTime? timer_resumetime, List<string> nonDeletableMachineIds) : base(data, id)
        {

            // A null time leaves whatever value the base constructor placed in Data.
            if (firstStartTime.HasValue)
            {
                Data.ErsteStartzeit = firstStartTime.Value;
            }
            if (lastStopTime.HasValue)
            {
                Data.LetzteStoppzeit = lastStopTime.Value;
            }

            Timer_ResumeTime = timer_resumetime;

            NonDeletableMachineIds = nonDeletableMachineIds;
        }

        [JsonProperty]
        public DateTime? Timer_ResumeTime { get; set; }

        [JsonProperty]
        public List<string> RejectedFieldsGpsSchlagerkennung { get; set; }

        [JsonProperty]
        public List<string> NonDeletableMachineIds
        {
            get
            {
                // A null from JSON or the setter becomes an empty list on first read, so callers
                // never get null.
                if (nonDeletableMachineIds == null)
                {
                    nonDeletableMachineIds = new List<string>();
                }

                return nonDeletableMachineIds;
            }
            set
            {
                nonDeletableMachineIds = value;
            }
        }

        public override ManagementBase.DokumentationsForm CreateEditForm()
        {
            return EditForm;
        }

        public void UpdateIfNeeded()
        {
            // Unlike EditForm, this never creates a form; it refreshes only one that already
            // exists.
            if (editForm == null)
            {
                return;
            }
            editForm.Update();
        }
    }
}

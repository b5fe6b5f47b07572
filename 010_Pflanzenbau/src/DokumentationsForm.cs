/*
 * Builds and maintains the crop-farming documentation form and keeps it in step with an open
 * booking record. There are three ways to fill the form: from an activity plus an optional field
 * id (using a template, a preselection or empty entries), from a saved PflanzenbauDokumentation,
 * or from an open booking, which may resume a running timer. AddEntries creates the input groups
 * in a fixed order, and later groups read the field selection's total area and the details'
 * duration. CreateDocumentation reads every group back into a PflanzenbauDokumentation.
 * UpdateOpenDocumentation stores that documentation in the open booking and reports it to task
 * management.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;
using ManagementBase.Data;
using Pflanzenbau.Dokumentation;
using Pflanzenbau.DocumentationPlugins;
using PerpetualEngine;

namespace Pflanzenbau
{
    public class DokumentationsForm : ManagementBase.DokumentationsForm
    {
        public Details Details;
        public SchlagSelection Schläge;
        /// <summary>
        /// Verbrauchsmittel, Saatgut, Erntegut and HarvestType stay null unless the activity's
        /// selection fields ask for them, and each read of them in this class guards for null.
        /// </summary>
        public MittelSelection Verbrauchsmittel;
        public Pflanzenbau.Dokumentation.SaatgutSelection Saatgut;
        public Pflanzenbau.Dokumentation.ErntegutSelection Erntegut;
        public HarvestTypeSelection HarvestType;
        public MaschinenSelection Maschinen;
        public PersonenSelection Personen;
        public TextItem Bemerkung;
        /// <summary>
        /// Set in FillFromPflanzenbauDokumentation, replaced in the booking constructor, or created
        /// on the first UpdateOpenDocumentation call.
        /// </summary>
        public PflanzenbauOffeneBuchung OffenePflanzenbauBuchung;

        /// <summary>
        /// Written into every documentation built here. A loaded documentation's own id overwrites
        /// it, so saves of a rebuilt form keep the same id, and Discard later removes the planned
        /// entry by this id.
        /// </summary>
        private string planungsGUID = Guid.NewGuid().ToString();
        public const double DbMaxValue = 10000000000.0;

        /// <summary>
        /// Shared by all forms. Active plugins are called once a form has been built from an
        /// activity.
        /// </summary>
        public static DocumentationPluginList Plugins { get; } = new DocumentationPluginList();

        /// <summary>
        /// The activity object is either a single Taetigkeit or a TaetigkeitNode grouping several.
        /// </summary>
        public DokumentationsForm(string title, object tätigkeitsObject, string schlagId) : base(title)
        {
            planungsGUID = System.Guid.NewGuid().ToString();
            this.SendActionItem.Icon = AppIcon.letter_send_B;
            // Restarts the ticking display when the form is entered again while its timer still
            // runs; AddEntries stops ticking on Exit.
            this.Enter += StartTimer;

            Schlag schlag = null;
            // With no field id, the field is picked from the last GPS position and may stay null.
            if (schlagId != null)
            {
                schlag = DataRetriever.GetSchlag(schlagId);
            }
            else
            {
                schlag = GetGpsSchlag();
            }

            // A template is tried first, then a preselection that carries this form's planning id;
            // both can yield null.
            var documentation = DokumentationHelper.TryGetPflanzenbauDokuTemplate(tätigkeitsObject);
            if (documentation == null)
                documentation = DokumentationHelper.TryGetPflanzenbauDokuFromVorauswahl(tätigkeitsObject, planungsGUID);

            if (documentation != null)
            {
                FillFromPflanzenbauDokumentation(documentation, tätigkeitsObject);
                // The open booking made there is new, so the task is reported as created.
                TaskManagement.Instance.TaskCreated(this.OffenePflanzenbauBuchung.Data);
            }
            else
            {
                string[] auswahlFelder;
                var node = tätigkeitsObject as TaetigkeitNode;
                // A node with no activities gets no selection fields, so only the groups that are
                // always present are added.
                if (node != null)
                    auswahlFelder = node.Taetigkeiten.Any() ? node.AuswahlFelder : new string[0];
                else
                    auswahlFelder = (tätigkeitsObject as Taetigkeit).AuswahlFelder;

                // A single activity is wrapped in a one-item list so Details always receives a
                // list.
                var tätigkeiten = node == null ? new List<Taetigkeit>() { tätigkeitsObject as Taetigkeit } : node.Taetigkeiten;
                AddEntries(auswahlFelder, tätigkeiten);
            }

            // Runs after the entries exist, because Schläge is only created in AddEntries.
            if (schlag != null)
            {
                Schläge.SetSchlag(schlag);
            }

            // Only this constructor calls the plugins, and only after the form is fully built.
            Plugins.GetActive().ForEach(p => p.AfterNewDocumentationCreated(this));
        }

        /// <summary>
        /// The name check makes a second call return before a duplicate action is added or the
        /// Started and Stopped handlers are subscribed twice.
        /// </summary>
        private void AddPlayPauseButton()
        {
            if (FormActionItems.Any(a => a.Name == BrabeTia.Translate.Start || a.Name == BrabeTia.Translate.Stop))
                return;

            var running = Details.DatumDauer.IsTimerRunning;
            var label = running ? BrabeTia.Translate.Stop : BrabeTia.Translate.Start;
            var icon = running ? AppIcon.pause_task_dark : AppIcon.start_task_dark;
            ActionItem item = new ActionItem(label) { Icon = icon };

            item.Tapped += this.OnPlayPauseTapped;
            Details.DatumDauer.Started += OnTaskStarted;
            Details.DatumDauer.Stopped += OnTaskStop;

            FormActionItems.Add(item);
        }

        /// <summary>
        /// Disables all action items while the awaited start or stop runs, so a second tap cannot
        /// overlap it. The label is not changed here; the handlers attached to Started and Stopped
        /// do that.
        /// </summary>
        private async void OnPlayPauseTapped()
        {
            FormActionItems.ForEach(a => a.Enabled = false);
            if (Details.DatumDauer.IsTimerRunning)
            {
                await Details.DatumDauer.StopAsync();
                SharedApp.Analytics.TrackEvent("documentation", "tracking_stopped");
            }
            else
            {
                await Details.DatumDauer.Start();
                SharedApp.Analytics.TrackEvent("documentation", "tracking_started");
            }
            FormActionItems.ForEach(a => a.Enabled = true);
        }

        private void OnTaskStarted()
        {
            // Finds the action under either label, since the label alternates between the two.
            var playPauseItem = FormActionItems.First(a => a.Name == BrabeTia.Translate.Stop || a.Name == BrabeTia.Translate.Start);
            playPauseItem.Name = BrabeTia.Translate.Stop;
            playPauseItem.Icon = AppIcon.pause_task_dark;

            // Adds the booking's machine ids without duplicates. For example, a list {A} with
            // booking machines A and B becomes {A, B}.
            List<string> nonDeletables = OffenePflanzenbauBuchung.NonDeletableMachineIds;
            foreach (var item in OffenePflanzenbauBuchung.Data.Maschinen)
            {
                if (!nonDeletables.Contains(item.MaschineId))
                    nonDeletables.Add(item.MaschineId);
            }
            Maschinen.NonDeletableMachineIds = nonDeletables;

            // Only the first start is recorded; later restarts keep it.
            if (!Details.ErsteStartZeit.HasValue)
                Details.ErsteStartZeit = DateTime.Now;
        }

        private void OnTaskStop()
        {
            var playPauseItem = FormActionItems.First(a => a.Name == BrabeTia.Translate.Stop || a.Name == BrabeTia.Translate.Start);
            playPauseItem.Name = BrabeTia.Translate.Start;
            playPauseItem.Icon = AppIcon.start_task_dark;

            // The stop time is written only once the timer has really stopped. Each stop
            // overwrites it, so it holds the latest stop.
            if (!Details.DatumDauer.IsTimerRunning)
                Details.LetzteStopZeit = DateTime.Now;
        }

        /// <summary>
        /// Returns null when no position is known or no current field matches it.
        /// </summary>
        private Schlag GetGpsSchlag()
        {
            if (LocationManager.LastPosition != null)
            {
                Schlag schlag = SharedPflanzenbauApp.FindSchlag(DataRetriever.GetCurrentSchläge(), LocationManager.LastPosition);
                if (schlag != null)
                {
                    return schlag;
                }
            }

            return null;
        }

        /// <summary>
        /// Name is set from the activity later, inside FillFromPflanzenbauDokumentation.
        /// </summary>
        public DokumentationsForm(PflanzenbauDokumentation documentation) : base("")
        {
            this.SendActionItem.Icon = AppIcon.letter_send_B;
            this.Enter += StartTimer;

            FillFromPflanzenbauDokumentation(documentation, DataRetriever.GetTätigkeit(documentation.TaetigkeitId));
        }

        private void StartTimer()
        {
            if (Details.DatumDauer.IsTimerRunning)
            {
                Details.DatumDauer.StartTicking();
            }
        }

        /// <summary>
        /// Adds the entries for the activity, copies each stored value into its group, and finally
        /// creates a new open booking from the filled form.
        /// </summary>
        private void FillFromPflanzenbauDokumentation(PflanzenbauDokumentation documentation, object tätigkeitsObject)
        {
            // Takes the name from either activity type; it is null if the object is neither.
            Name = tätigkeitsObject is Taetigkeit ? (tätigkeitsObject as Taetigkeit).Name : (tätigkeitsObject as TaetigkeitNode)?.Name;

            if (documentation.PlanungsGUID != null)
                planungsGUID = documentation.PlanungsGUID;

            if (tätigkeitsObject is Taetigkeit)
                AddEntries((tätigkeitsObject as Taetigkeit).AuswahlFelder, new List<Taetigkeit>() { tätigkeitsObject as Taetigkeit });
            else
                AddEntries((tätigkeitsObject as TaetigkeitNode).AuswahlFelder, (tätigkeitsObject as TaetigkeitNode).Taetigkeiten);

            Details.DatumDauer.Value = documentation.Zeitpunkt;
            // An unset time (DateTime.MinValue) falls back to the current time.
            if (Details.DatumDauer.Value == DateTime.MinValue)
                Details.DatumDauer.Value = DateTime.Now;
            // Stored hours become the duration; for example, 1.5 becomes 1 h 30 min.
            Details.DatumDauer.DurationValue = TimeSpan.FromHours(documentation.GesamtDauerInH);
            Details.ErsteStartZeit = documentation.ErsteStartzeit;
            Details.LetzteStopZeit = documentation.LetzteStoppzeit;

            // An empty stored field list leaves the newly created selection untouched.
            if (!documentation.Schlaege.IsEmpty())
                Schläge.References = documentation.Schlaege;
            if (Saatgut != null)
                Saatgut.Reference = documentation.AussaatSorte;
            if (Erntegut != null)
                Erntegut.Reference = documentation.ErnteFrucht;
            if (Verbrauchsmittel != null)
                Verbrauchsmittel.References = documentation.Mittel;
            if (HarvestType != null)
                HarvestType.DocumentationData = documentation.HarvestType;
            // People, remark and machines are always created by AddEntries, so they need no null
            // check.
            Personen.References = documentation.Personen;
            Bemerkung.Value = documentation.Bemerkung;
            Maschinen.References = documentation.Maschinen;

            this.OffenePflanzenbauBuchung = new PflanzenbauOffeneBuchung(this);
        }

        /// <summary>
        /// Chooses the farm from the first field, else the stored farm id, else the farm with the
        /// most fields. CreateDocumentation sets Schlaege before calling this, so the first branch
        /// follows the current field selection.
        /// </summary>
        private Pflanzenbau.Data.Betrieb GetFirm(PflanzenbauDokumentation documentation)
        {
            if (!documentation.Schlaege.IsEmpty())
                return DataRetriever.GetFirmForSchlagId(documentation.Schlaege.First().SchlagId);
            else if (documentation.BetriebsId != null)
                return DataRetriever.GetFirm(documentation.BetriebsId);
            else
                return DataRetriever.GetFirmWithMostSchläge();
        }

        /// <summary>
        /// Builds from the booking's data first, then swaps in the given booking for the one the
        /// fill step created, so the form keeps editing that same booking.
        /// </summary>
        public DokumentationsForm(PflanzenbauOffeneBuchung buchung) : this(buchung.Data)
        {
            this.OffenePflanzenbauBuchung = buchung;
            if (this.OffenePflanzenbauBuchung.IsRunning)
            {
                // A running booking resumes from the last tick time that UpdateOpenDocumentation
                // saved.
                this.Details.DatumDauer.Resume(
                    (DateTime)this.OffenePflanzenbauBuchung.Timer_ResumeTime);
                OnTaskStarted(); // the Start/Stop action was labelled before the timer resumed
            }
            // Carries the booking's locked machines into the machine selection even when the timer
            // is not running.
            Maschinen.NonDeletableMachineIds = this.OffenePflanzenbauBuchung.NonDeletableMachineIds;
        }

        /// <summary>
        /// Details and Schläge are created first because later groups subscribe to
        /// Schläge.GesamtFlächeChanged and read Details' duration.
        /// </summary>
        private void AddEntries(string[] auswahlFelder, List<Taetigkeit> tätigkeiten)
        {
            Details = new Details(tätigkeiten);
            Exit += Details.DatumDauer.StopTicking;
            Details.AddTo(this);

            this.AddDeleteAction();

            Schläge = new SchlagSelection();
            this.Enter += this.OnEnter;
            // Removes on each Exit the sorting handler that OnEnter adds, so repeated enter and
            // exit pairs do not stack handlers.
            this.Exit += delegate { SharedPflanzenbauApp.SchlagSortierung.ValueChanged -= Schläge.OnSchlagSortierungChanged; };
            this.Add(Schläge);

            // Selection field codes are matched exactly: the seed group appears for either of two
            // codes and the supply group for any of four.
            if (auswahlFelder.Contains("AUSSAATSORTE") || auswahlFelder.Contains("SOWING"))
                AddSaatgutSelection();

            if (auswahlFelder.Contains("ERNTEFRUCHT"))
                AddErntegutSelection();

            if (auswahlFelder.Contains("HARVESTING"))
                AddHarvestTypeSelection();

            if (auswahlFelder.Contains("MITTEL") ||
                auswahlFelder.Contains("SUPPLY") ||
                auswahlFelder.Contains("TOFERTILIZE") ||
                auswahlFelder.Contains("PLANTPROTECTING"))
            {
                AddMittelGroup();

                ElledorFormActionItem.Create(this);
            }

            AddMaschinenGroup();

            AddPersonenGroup();

            AddMiscGroup();

            // Added last because it reads the timer state from Details.
            AddPlayPauseButton();
        }

        /// <summary>
        /// Passes a new area on to each child that implements IDocumentationComponent.
        /// </summary>
        public void AreaChanged(double area) => this.OfType<IDocumentationComponent>().ToList().ForEach(c => c.AreaChanged(area));

        private void OnEnter()
        {
            Schläge.Update();
            SharedPflanzenbauApp.SchlagSortierung.ValueChanged += Schläge.OnSchlagSortierungChanged;
        }

        /// <summary>
        /// Refreshes the groups' lists, skipping absent optional groups, and then saves a draft.
        /// </summary>
        public void Update()
        {
            Schläge.Update();
            Verbrauchsmittel?.Update();
            Maschinen.Update();
            Personen.Update();
            Saatgut?.Update();

            SaveDraft();
        }

        private void AddSaatgutSelection()
        {
            Saatgut = SharedPflanzenbauApp.Instance.DocumentationBuilder.CreateSaatgutSelection();
            // Keeps the seed amount's area equal to the total field area whenever that total
            // changes.
            Schläge.GesamtFlächeChanged += delegate { Saatgut.Menge.FlächeHa = Schläge.GesamtFlächeHa; };

            this.Add(Saatgut);
        }

        private void AddErntegutSelection()
        {
            Erntegut = new Pflanzenbau.Dokumentation.ErntegutSelection();
            Schläge.GesamtFlächeChanged += delegate { Erntegut.Menge.FlächeHa = Schläge.GesamtFlächeHa; };

            this.Add(Erntegut);
        }

        private void AddHarvestTypeSelection()
        {
            HarvestType = new HarvestTypeSelection();
            Schläge.GesamtFlächeChanged += delegate { HarvestType.Menge.FlächeHa = Schläge.GesamtFlächeHa; };

            this.Add(HarvestType);
        }

        private void AddMittelGroup()
        {
            Verbrauchsmittel = new MittelSelection();
            Add(Verbrauchsmittel);

            Schläge.GesamtFlächeChanged += delegate { Verbrauchsmittel.GesamtFlächeHa = Schläge.GesamtFlächeHa; };
        }

        private void AddMaschinenGroup()
        {
            Maschinen = new MaschinenSelection();
            // Passed as functions, so the group reads the area and duration at the time it needs
            // them rather than at creation.
            Maschinen.InitialFlächeHa = () => Schläge.GesamtFlächeHa;
            Maschinen.InitialEinsatzzeit = () => Details.DatumDauer.DurationValue;

            Add(Maschinen);
        }

        private void AddPersonenGroup()
        {
            this.Personen = new PersonenSelection();
            Personen.InitialArbeitszeit = () => Details.DatumDauer.DurationValue;
            Personen.InitialFlächeHa = () => Schläge.GesamtFlächeHa;

            this.Add(Personen);
        }

        private void AddMiscGroup()
        {
            this.AddHeadline(Translate.Bemerkung);

            Bemerkung = new TextItem("", true);
            Bemerkung.Icon = AppIcon.pflanzenbau_nachricht_L;
            this.Add(Bemerkung);
        }

        /// <summary>
        /// The field selection must validate, and each optional group must be absent or valid.
        /// Checks stop at the first failure, and machines, people and harvest type are not checked.
        /// </summary>
        protected override bool ValidateForSending()
        {
            if (Schläge.ValidateForSending())
            {
                if (Saatgut == null || Saatgut.ValidateForSending())
                {
                    if (Erntegut == null || Erntegut.ValidateForSending())
                    {
                        if (Verbrauchsmittel == null || Verbrauchsmittel.ValidateForSending())
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stops a running timer first so the published form gets the final duration, then sets
        /// this form's duration to zero once the publishable form is built.
        /// </summary>
        protected override PublishableForm CreateFormToPublish()
        {
            StopTask();

            var form = new PflanzenbauPublishableForm(this);
            Details.DatumDauer.DurationValue = TimeSpan.FromHours(0);
            return form;
        }

        private void StopTask()
        {
            if (Details.DatumDauer.IsTimerRunning)
            {
                Details.DatumDauer.Stop();
                SharedApp.Analytics.TrackEvent("documentation", "tracking_auto_stopped");
            }
        }

        protected override ManagementBase.BuchungsState OffeneBuchung => OffenePflanzenbauBuchung;

        /// <summary>
        /// The first call creates the booking and reports it as created; later calls rebuild its
        /// data from the form and report an update. In both cases the last timer tick is saved for
        /// resuming.
        /// </summary>
        protected override void UpdateOpenDocumentation()
        {
            if (this.OffenePflanzenbauBuchung == null)
            {
                this.OffenePflanzenbauBuchung = new PflanzenbauOffeneBuchung(this);
                TaskManagement.Instance.TaskCreated(this.OffenePflanzenbauBuchung.Data);
            }
            else
            {
                this.OffenePflanzenbauBuchung.Data = this.CreateDocumentation();
                TaskManagement.Instance.TaskUpdated(this.OffenePflanzenbauBuchung.Data);
            }
            this.OffenePflanzenbauBuchung.Timer_ResumeTime = this.Details.DatumDauer.LastTick;
        }

        public PflanzenbauDokumentation CreateDocumentation()
        {
            PflanzenbauDokumentation documentation = new PflanzenbauDokumentation();
            DataRetriever.SetDatabasePropertiesInDokumentation(documentation);
            documentation.Zeitpunkt = this.Details.DatumDauer.Value;
            documentation.GesamtDauerInH =
                this.Details.DatumDauer.DurationValue.TotalHours;
            // Negative durations are clamped; for example, -0.2 h is stored as 0.
            if (documentation.GesamtDauerInH < 0.0)
                documentation.GesamtDauerInH = 0.0;
            documentation.ErsteStartzeit = this.Details.ErsteStartZeit;
            documentation.LetzteStoppzeit = this.Details.LetzteStopZeit;
            documentation.TaetigkeitId = this.Details.Tätigkeit?.Id;
            documentation.PlanungsGUID = this.planungsGUID;
            documentation.Schlaege = this.Schläge.References;
            // The farm is resolved after Schlaege is set, because GetFirm reads it.
            documentation.BetriebsId = GetFirm(documentation)?.Id;
            if (Verbrauchsmittel != null)
                documentation.Mittel = Verbrauchsmittel.References;
            if (Saatgut != null)
                documentation.AussaatSorte = Saatgut.Reference;
            if (Erntegut != null)
                documentation.ErnteFrucht = Erntegut.Reference;
            if (HarvestType != null)
                documentation.HarvestType = HarvestType.DocumentationData;

            documentation.Maschinen = Maschinen.References;
            documentation.Personen = Personen.References;

            documentation.Bemerkung = Bemerkung.Value;
            return documentation;
        }

        public override void SaveDraft()
        {
            base.SaveDraft();
        }

        protected override void Send()
        {
            base.Send();
            // Marks the open booking's task completed after the base send.
            TaskManagement.Instance.TaskCompleted(this.OffenePflanzenbauBuchung.Data);
        }

        public override void Discard()
        {
            base.Discard();

            // Also removes this booking's planned entry, keyed by its planning id, when a planner
            // exists and the data is crop-farming documentation.
            var pfd = this.OffeneBuchung.BaseData as PflanzenbauDokumentation;
            if (SharedManagementApp.Instance.Planbucher != null && pfd != null)
            {
                SharedManagementApp.Instance.Planbucher.PlannedDocumentations.Remove(pfd.PlanungsGUID);
            }
        }
    }
}

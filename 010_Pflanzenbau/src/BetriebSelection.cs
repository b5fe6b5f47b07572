/*
 * A single-selection item listing firms (Betrieb), plus a form for creating a new firm. The
 * selection raises BetriebChanged only when the chosen firm's Id changes. It rebuilds its list
 * whenever a new Betrieb is announced through DataRetriever.OnNewStammdatumAdded and keeps the
 * current choice. When the feature flag is on, it offers an action that opens AddNewBetriebForm.
 * That form hands the new firm back either by selecting it in its BetriebSelection or, without
 * one, through the OnSend callback.
 */
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;
using System;
using System.Linq;

namespace Pflanzenbau
{
    public class BetriebSelection : SingleSelectionItem
    {
        /// <summary>
        /// Id of the firm last reported through BetriebChanged; it starts null, so the first change
        /// to any firm is reported.
        /// </summary>
        private string oldBetriebId;

        public BetriebSelection() : base(ManagementBase.Translate.Betrieb, loadItems())
        {
            Icon = AppIcon.pflanzenbau_farm_L;

            // Runs before ValueChanged is subscribed, so this initial selection raises no
            // BetriebChanged.
            Betrieb = CurrentSelection.Data as Betrieb;
            ValueChanged += OnValueChanged;

            DataRetriever.OnNewStammdatumAdded += Reload;

            if (PflanzenbauFeature.BetriebAnlegen)
            {
                FormActionItems.Add(new ActionItem(Translate.Anlegen, OpenAddNewBetriebForm) { Icon = AppIcon.add_dark });
            }
        }

        public event Action<Betrieb> BetriebChanged = delegate { };

        public Betrieb Betrieb
        {
            get { return CurrentSelection?.Data as Betrieb; }
            // Matches by Id, so a firm object from elsewhere selects the list's own item; with no
            // match CurrentSelection becomes null.
            set { CurrentSelection = Items.FirstOrDefault(i => (i.Data as Betrieb).Id == value.Id) as SelectableItem; }
        }

        private void OnValueChanged(SelectableItem item)
        {
            // Reselecting the firm already reported ends here without raising the event.
            if ((CurrentSelection.Data as Betrieb)?.Id == oldBetriebId)
            {
                return;
            }

            BetriebChanged(Betrieb);
            oldBetriebId = Betrieb?.Id;
        }

        private void Reload(Stammdatum neuesStammdatum)
        {
            if (!(neuesStammdatum is Betrieb))
            {
                return;
            }

            var oldSelectedFirm = Betrieb;

            // The items are rebuilt as new objects, so the previous firm is restored by Id
            // afterwards.
            Clear();
            AddAll(loadItems());

            Betrieb = oldSelectedFirm;
        }

        private void OpenAddNewBetriebForm()
        {
            Open(new AddNewBetriebForm(this));
        }

        /// <summary>
        /// A null result from FromFirms becomes an empty list.
        /// </summary>
        private static List<SelectableItem> loadItems() => SelectionOptionsCreator.FromFirms(DataRetriever.GetFirms()) ?? new List<SelectableItem>();
    }

    public class AddNewBetriebForm : AddNewStammdatumForm
    {
        private readonly TextItem nameEntry;
        private readonly TextItem streetEntry;
        private readonly TextItem postalCodeEntry;
        private readonly TextItem townEntry;
        private readonly BetriebSelection betriebSelection;

        public Action OnSend = delegate { };

        public AddNewBetriebForm(BetriebSelection betriebSelection) : base(Translate.BetriebAnlegen)
        {
            this.betriebSelection = betriebSelection;

            nameEntry = new TextItem(Translate.BetriebName, false);
            streetEntry = new TextItem(Translate.BetriebStraße, false);
            postalCodeEntry = new TextItem(Translate.BetriebPLZ, false);
            townEntry = new TextItem(Translate.BetriebStadt, false);

            AddMandatoryItem(nameEntry);

            AddOptionalItem(streetEntry);
            AddOptionalItem(postalCodeEntry);
            AddOptionalItem(townEntry);
        }

        protected override bool IsValid()
        {
            return !string.IsNullOrEmpty(nameEntry.Value);
        }

        protected override void AfterSend(Stammdatum data)
        {
            // Without a selection, the form closes itself only when it has a parent form, and then
            // reports through OnSend.
            if (betriebSelection == null)
            {
                if (ParentForm != null)
                {
                    Close();
                }
                OnSend();
                return;
            }

            ParentForm.Close();
            // The new firm is selected through the Betrieb setter, which looks it up by Id.
            betriebSelection.Betrieb = data as Betrieb;
        }

        protected override Stammdatum CreateStammdatum()
        {
            var guid = Guid.NewGuid().ToString();
            return new Betrieb
            {
                Name = nameEntry.Value,
                Id = guid,
                UUID = guid,
                Strasse = streetEntry.Value,
                Plz = postalCodeEntry.Value,
                Ort = townEntry.Value
            };
        }
    }
}

/*
 * Form that creates an activity (Taetigkeit) from a name, then selects it in the activity
 * selection it was opened from and closes itself.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System;

namespace Pflanzenbau
{
    public class AddNewTaetigkeitForm : AddNewStammdatumForm
    {
        private readonly TextItem nameEntry;

        private SingleSelectionItem tätigkeitsSelection;

        public AddNewTaetigkeitForm(SingleSelectionItem tätigkeitsSelection) : base(Translate.TätigkeitAnlegen)
        {
            nameEntry = new TextItem(Translate.TätigkeitName, false);

            this.tätigkeitsSelection = tätigkeitsSelection;
            AddMandatoryItem(nameEntry);
        }

        protected override bool IsValid()
        {
            return !string.IsNullOrEmpty(nameEntry.Value);
        }

        protected override void AfterSend(Stammdatum data)
        {
            // The new activity is picked by its name, not by its Id.
            tätigkeitsSelection.Select(i => i.Name == (data as Taetigkeit).Name);
            Close();
        }

        protected override Stammdatum CreateStammdatum()
        {
            var guid = Guid.NewGuid().ToString();
            // AuswahlFelder starts as an empty array rather than null.
            return new Taetigkeit { Name = nameEntry.Value, Id = guid, UUID = guid, AuswahlFelder = new string[0] };
        }
    }
}

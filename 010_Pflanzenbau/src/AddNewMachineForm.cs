/*
 * Creates a new machine record from a single name field and hooks it into the machine selection
 * that opened the form. The new machine is added to the selection's references, and its matching
 * entry is then opened as a form under the selection's parent form. A small extension tells
 * whether a machine carries an ISO bus description.
 */
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public static class MaschinenExtensions
    {
        public static bool IsManagedViaIsoBus(this Maschine maschine)
        {
            // True only when IsoMachineDescription holds text; null and empty both count as not
            // managed.
            return !string.IsNullOrEmpty(maschine.IsoMachineDescription);
        }
    }

    public class AddNewMachineForm : AddNewStammdatumForm
    {
        private readonly TextItem name;
        private readonly MaschinenSelection selection;

        public AddNewMachineForm(MaschinenSelection selection) : base(Translate.CreateMachine)
        {
            this.selection = selection;
            name = new TextItem(Translate.Name, false);
            AddMandatoryItem(name);
        }

        protected override bool IsValid()
        {
            return !string.IsNullOrEmpty(name.Value); 
        }

        protected override void AfterSend(Stammdatum data)
        {
            var maschine = data as Maschine;

            selection.Chooser.TryClose();
            selection.AddToReferences(maschine.ToReference());
            // First throws if no entry's Data is this new machine, so the reference must be added
            // on the line before.
            var item = selection.First(i => i.Data == maschine);
            selection.ParentForm.Open(item as Form);
        }

        protected override Stammdatum CreateStammdatum()
        {
            // Id and UUID get the same fresh GUID.
            var guid = System.Guid.NewGuid().ToString();
            return new Maschine
            {
                Name = name.Value,
                Id = guid,
                UUID = guid
            };
        }
    }    
}

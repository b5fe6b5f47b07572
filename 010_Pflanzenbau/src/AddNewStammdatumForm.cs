/*
 * Abstract base for forms that create a Stammdatum. It groups entry items into a mandatory group
 * and an optional group and adds a send action. On send it validates the input, asks the subclass
 * to create the object, lets TaskManagement process it, and inserts it. Finally it hands the
 * result to the subclass's AfterSend.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public abstract class AddNewStammdatumForm : Form
	{
		protected abstract void AfterSend(Stammdatum data);
		protected abstract Stammdatum CreateStammdatum();
		private GroupItem mandatoryItems = new GroupItem(Translate.Pflichtfelder);
		private GroupItem optionalItems = new GroupItem(Translate.Optional);

		protected AddNewStammdatumForm(string name) : base(name)
		{
			// Only the mandatory group is added up front; the optional group appears only if a
			// subclass calls AddOptionalItem.
			Add(mandatoryItems);
			FormActionItems.Add(new ActionItem(ManagementBase.Translate.Senden, TrySend) {Icon = AppIcon.check_dark});
		}

		public void AddMandatoryItem(FormItem item)
		{
			mandatoryItems.Add(item);
		}

		public void AddOptionalItem(FormItem item)
		{
			// Adds the optional group on first use only, so repeated calls do not add it twice.
			if(FindAll(e => e == optionalItems).Count == 0)
				Add(optionalItems);
			optionalItems.Add(item);
		}

		protected virtual bool IsValid()
		{
			return true;
		}

		protected virtual void TrySend()
		{
			if(! IsValid())
			{
				SharedApp.Screen.ShowAlertMessage(Translate.EingabenUnvollständig, Translate.unausgefülltePflichtfelder);
				return;
			}

			var newStammdatum = CreateStammdatum();
			// The object returned by TaskManagement replaces the created one, and that instance is
			// inserted and passed to AfterSend.
			newStammdatum = TaskManagement.Instance.NewCodingDataInserted(newStammdatum);
			DataRetriever.Insert(newStammdatum, true);
			AfterSend(newStammdatum);
		}
	}
}

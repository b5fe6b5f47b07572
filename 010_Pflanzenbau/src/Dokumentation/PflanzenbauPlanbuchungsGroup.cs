/*
 * Planned-booking group that keeps its action items ordered by Zeitpunkt. Enter and Exit attach
 * and detach re-sorting on new master data, so they must be called in pairs. Show clears the
 * new-planned-booking notification and reports showing and hiding to
 * PlannedDocumentationNotification.
 */
using System.Linq;
using BrabeTia.InputForm;
using ManagementBase.Data;
using ManagementBase;

namespace Pflanzenbau.Dokumentation
{
	public class PflanzenbauPlanbuchungsGroup : ManagementBase.PlanbuchungsGroup
	{
        public void Enter()
        {
            MessageBus.OnNewStammdaten += Update;
        }

        public void Exit()
        {
            MessageBus.OnNewStammdaten -= Update;
        }

        void Update(ManagementDataBase data = null)
        {
            Sort();
        }

		public override void Show()
		{
			BrabeTia.Notification.Clear(ManagementBase.Translate.NeuePlanbuchungEmpfangen);
			PlannedDocumentationNotification.Current?.PlannedGroupShown();
			// Detaching first keeps repeated Show calls from attaching Hidden more than once.
			ParentForm.Hide -= Hidden;
			ParentForm.Hide += Hidden;
		}

		void Hidden() => PlannedDocumentationNotification.Current?.PlannedGroupHidden();

		/// <summary>
		/// Items are appended unsorted, and Sort orders them afterwards.
		/// </summary>
		protected override void InsertActionItem(BuchungsState buchung, ActionItem item)
		{
			AddItem(item);
		}

		public override void Sort()
		{
			// Only ActionItems are kept, so any other item is dropped by Clear.
			var groups = Items.Where(i => i is ActionItem).ToList();
			groups = groups.OrderBy(item => (item.Data as BuchungsState).Zeitpunkt).ToList();

			Clear();
			AddAll(groups);
		}
	}
}

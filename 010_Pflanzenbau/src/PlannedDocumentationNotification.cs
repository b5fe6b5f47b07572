/*
 * Schedules a device notification when newly received planned bookings include any that the user
 * is interested in, unless the planned group is currently on screen. Showing the group clears a
 * pending notification and suppresses new ones until the group is hidden again. Each constructor
 * call replaces the static Current instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class PlannedDocumentationNotification
    {
        /// <summary>The app's instance; the planned group tells it when it is shown or hidden.</summary>
        public static PlannedDocumentationNotification Current { get; private set; }
        User user;
        bool suppressNotifications = false;

        public PlannedDocumentationNotification(User user)
        {
            this.user = user;
            Current = this;
        }

        public void NewPlannedDocumentationsReceived(List<PflanzenbauPlanbuchung> items)
        {
            if (suppressNotifications) {
                return;
            }
            if (hasAnyRelevantEntries(items)) {
                BrabeTia.Notification.Schedule(ManagementBase.Translate.NeuePlanbuchungEmpfangen, true, "planned_documentations");
            }
        }

        public void PlannedGroupShown()
        {
            suppressNotifications = true;
            BrabeTia.Notification.Clear(ManagementBase.Translate.NeuePlanbuchungEmpfangen);
        }

        public void PlannedGroupHidden()
        {
            suppressNotifications = false;
        }

        private bool hasAnyRelevantEntries(List<PflanzenbauPlanbuchung> items)
        {
            // Returns false for an empty list, so nothing is scheduled.
            return items.Any(i => user.IsInterestedIn(i.Data));
        }
    }
}

/*
 * A switch-style item that mirrors the analytics approval flag: it starts in the flag's current
 * state and writes each selection change back to it until Unregister detaches the handler.
 */
using BrabeTia;
using BrabeTia.InputForm;

namespace ManagementBase {
    public class AnalyticsTrackingSwitch : SelectableItem {

        private IAnalytics analytics;

        public AnalyticsTrackingSwitch(IAnalytics analytics) : base(Translate.AnalyticsHeadline, SelectionStyle.Switch)
        {
            this.analytics = analytics;
            LongSummary = true;
            Summary = Translate.AnalyticsToggleText;
            Selected = analytics.IsApproved;
            SelectionChanged += SwitchApproved;
        }

        private void SwitchApproved(SelectableItem item)
        {
            analytics.IsApproved = item.Selected;
        }

        /// <summary>
        /// Detaches the handler, so later toggles no longer change the analytics flag.
        /// </summary>
        public void Unregister()
        {
            SelectionChanged -= SwitchApproved;
        }
    }
}

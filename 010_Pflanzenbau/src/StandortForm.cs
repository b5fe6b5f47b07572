/*
 * Map form showing a Standort, with a location icon and a blank action item added at the front of
 * its actions.
 */
using BrabeTia;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
    public class StandortForm : MapForm
    {
        private Standort standort;

        public StandortForm(Standort standort) : base(Translate.Karte, standort)
        {
            this.standort = standort;
            Icon = AppIcon.icon_standort;
            FormActionItems.Insert(0, new ActionItem(" ") { Icon = ' ' });
        }
    }
}

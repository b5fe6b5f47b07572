/*
 * Forwards each task-duration change of the documentation form to its Maschinen section.
 */
using System;
namespace Pflanzenbau.DocumentationPlugins
{
    public class MaschinenTaskDurationUpdater : DocumentationPlugin
    {
        public override void TaskDurationChanged(DokumentationsForm dokuForm, TimeSpan duration)
        {
            dokuForm.Maschinen.TaskDurationChanged(duration);
        }
    }
}

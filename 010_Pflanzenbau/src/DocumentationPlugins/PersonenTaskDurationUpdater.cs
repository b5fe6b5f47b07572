/*
 * Forwards each task-duration change of the documentation form to its Personen section.
 */
using System;
namespace Pflanzenbau.DocumentationPlugins
{
    public class PersonenTaskDurationUpdater : DocumentationPlugin
    {
        public override void TaskDurationChanged(DokumentationsForm dokuForm, TimeSpan duration)
        {
            dokuForm.Personen.TaskDurationChanged(duration);
        }
    }
}

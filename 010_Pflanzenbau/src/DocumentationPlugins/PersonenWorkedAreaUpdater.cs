/*
 * Forwards each field-size change of the documentation form to its Personen section.
 */
namespace Pflanzenbau.DocumentationPlugins
{
    public class PersonenWorkedAreaUpdater : DocumentationPlugin
    {
        public override void OnFieldsChanged(DokumentationsForm dokumentationsForm, double size)
        {
            dokumentationsForm.Personen.FieldSizeChanged(size);
        }
    }
}

/*
 * Forwards each field-size change of the documentation form to its Maschinen section.
 */
namespace Pflanzenbau.DocumentationPlugins
{
    public class MaschineWorkedAreaUpdater : DocumentationPlugin
    {
        public override void OnFieldsChanged(DokumentationsForm dokumentationsForm, double size)
        {
            dokumentationsForm.Maschinen.FieldSizeChanged(size);
        }

    }

}

/*
 * Configures the CAS variant of the Pflanzenbau app in its constructor: issue tracking, the
 * channel name, the variant flag, the Mittel hierarchy plugin and the CAS documentation builder.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.DocumentationPlugins;

namespace Pflanzenbau
{
    public class SharedCASPflanzenbauApp : SharedPflanzenbauApp
    {
        protected override string Channel => "Pflanzenbau";

        public SharedCASPflanzenbauApp() : base(SharedManagementApp.CreateIssueTracking("ios=<ios-app-secret>;android=<android-app-secret>", null, null, true), null)
        {

            AppVariant.Current = AppVariant.Variant.CAS;

            DokumentationsForm.Plugins.Add(new BuildMittelHierarchyPlugin());
            DocumentationBuilder = new Dokumentation.DocumentationBuilderCAS();
        }
    }

}

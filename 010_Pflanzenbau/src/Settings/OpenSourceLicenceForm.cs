/*
 * Shows the open source licences: the common licence HTML, followed by the Android or iOS asset
 * appended after the platform checks, all inside LegalForm's HTML frame.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau.Settings
{
    public class OpenSourceLicenceForm : LegalForm
    {
        public OpenSourceLicenceForm() : base(ManagementBase.Translate.OpenSourceLicenses)
        {
        }

        protected override string Body
        {
            get
            {
                string baseText = AssetReader.LoadFile("OpenSourceLicence.html");
                if (We.Are.Android) { baseText += AssetReader.LoadFile("OpenSourceLicence.Android.html"); }
                if (We.Are.iOS) { baseText += AssetReader.LoadFile("OpenSourceLicence.iOS.html"); }
                return baseText;
            }
        }
    }

}

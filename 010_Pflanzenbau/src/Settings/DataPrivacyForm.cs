/*
 * Shows the data privacy statement as a legal form, taking its HTML body from the localized
 * "DataPrivacyStatement" asset through LoadFromFile.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau.Settings
{
    public class DataPrivacyForm : LegalForm
    {
        public DataPrivacyForm() : base(ManagementBase.Translate.Datenschutzerklaerung)
        {

        }

        protected override string Body
        {
            get
            {
                return LoadFromFile("DataPrivacyStatement");
            }
        }
    }
}

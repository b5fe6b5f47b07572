using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.DocumentationPlugins
{
	/// <summary>
	/// Gives every product category form of a record's product chooser an "Anlegen" action that
	/// opens AddNewMittelForm for that category (when the master data allow creating products).
	/// </summary>
	public class AddNewMittelWithinDocumentationPlugin : DocumentationPlugin
	{
		public override void OnMittelFormCreated(Form mittelForm)
		{
			if (PflanzenbauFeature.MittelAnlegen)
				DocumentationResourceSelection<MittelReference>.AddNewResourceFormActionItem(mittelForm, () => OpenAddNewMittelForm(mittelForm));
		}

		/// The category form lies in the chooser, which was opened from the documentation form.
		static void OpenAddNewMittelForm(Form mittelForm)
		{
			var selection = (mittelForm.ParentForm.ParentForm as DokumentationsForm).Verbrauchsmittel;
			mittelForm.Open(new AddNewMittelForm(selection, mittelForm.Data as MittelNode));
		}
	}
}

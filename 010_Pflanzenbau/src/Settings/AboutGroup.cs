using System;
using System.Net.Http;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;

namespace Pflanzenbau.Settings
{
	/// <summary>
	/// About section: version, imprint, privacy and licences, in that order.
	/// </summary>
	public class AboutGroup : GroupItem
	{
		public AboutGroup() : base( ManagementBase.Translate.UeberDieseApp )
		{
			var versionLabel = new LabelItem( ManagementBase.Translate.Version ) { Summary = SharedApp.Version };
			var impressumForm = new ImpressumForm( ManagementBase.Translate.Impressum );

			Add( versionLabel );
			Add( impressumForm );
			Add( new DataPrivacyForm() );
			Add( new OpenSourceLicenceForm() );
		}
	}
}

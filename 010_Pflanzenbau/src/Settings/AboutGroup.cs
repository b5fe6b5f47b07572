using System;
using System.Linq;
using System.Net.Http;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;

namespace Pflanzenbau.Settings
{
	/// <summary>
	/// About section: version, imprint, privacy, licences and the analytics consent, in that order.
	/// Tapping the version seven times shows the test servers in the settings' sign-in groups.
	/// </summary>
	public class AboutGroup : GroupItem
	{
		int versionTaps;

		public AboutGroup() : base( ManagementBase.Translate.UeberDieseApp )
		{
			var versionLabel = new ActionItem( ManagementBase.Translate.Version, () =>
			{
				if ( ++versionTaps % 7 == 0 )
					ParentForm.OfType<ConnectionGroup>().ToList().ForEach( g => g.ToggleTestServers() );
			}, false ) { Summary = SharedApp.Version };
			var impressumForm = new ImpressumForm( ManagementBase.Translate.Impressum );

			Add( versionLabel );
			Add( impressumForm );
			Add( new DataPrivacyForm() );
			Add( new OpenSourceLicenceForm() );
			Add( new AnalyticsTrackingSwitch( SharedApp.Analytics ) );
		}
	}
}

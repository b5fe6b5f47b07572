/*
 * Legal page whose body is the translated imprint text, with its source taken unchanged from the
 * base page.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;

namespace Pflanzenbau.Settings
{
	public class ImpressumForm : LegalForm
	{
		protected override string Body => ManagementBase.Translate.Impressum365;

		protected override string Source => base.Source;

		public ImpressumForm( string name ) : base( name )
		{

		}
	}
}

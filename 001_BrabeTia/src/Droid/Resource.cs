// Android resource ids of BrabeTia, in the form the Android build generates them.
namespace BrabeTia.Droid
{
	public partial class Resource
	{
		public partial class Color
		{
			public const int maincolor = 0x7f050000;
			public const int gray = 0x7f050001;
		}
	}
}

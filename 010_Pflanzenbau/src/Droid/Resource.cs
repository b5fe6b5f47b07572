// Android resource ids of the app, in the form the Android build generates them.
namespace Pflanzenbau.Droid
{
	public partial class Resource
	{
		public partial class Color
		{
			public const int maincolor = 0x7f050000;
		}

		public partial class Id
		{
			public const int timeStamp0 = 0x7f080000;
			public const int timeStamp1 = 0x7f080001;
			public const int timeStamp2 = 0x7f080002;
			public const int timeStamp3 = 0x7f080003;
			public const int timeStamp4 = 0x7f080004;
			public const int timeStamp5 = 0x7f080005;
		}

		public partial class Layout
		{
			public const int LogoItem = 0x7f0b0000;
		}
	}
}

// Written by hand: the Xamarin.Android build would generate this class from Resources/.
namespace App.Droid
{
	public partial class Resource
	{
		public partial class Mipmap
		{
			public const int icon = 0x7f030000;
		}
	}
}

using Android.Content;
using Android.Widget;
using App.Classes.Kit;

[assembly: Xamarin.Forms.Dependency(typeof(App.Droid.Classes.HudService))]
namespace App.Droid.Classes
{
	public class HudService : IHudService
	{
		public void Show()
		{
			// Progress -1 shows a plain spinner; with no timeout it stays up until Dismiss is called,
			// and the clear mask blocks touches on the screen behind it.
			AndroidHUD.AndHUD.Shared.Show(Xamarin.Forms.Forms.Context, null, -1, AndroidHUD.MaskType.Clear);
		}

		public void Show(string message)
		{
			AndroidHUD.AndHUD.Shared.Show(Xamarin.Forms.Forms.Context, message, -1, AndroidHUD.MaskType.Clear);
		}

		public void Show(string message, BCFont font)
		{
			// The font argument is ignored on this platform.
			AndroidHUD.AndHUD.Shared.Show(Xamarin.Forms.Forms.Context, message, -1, AndroidHUD.MaskType.Clear);
		}

		public void Dismiss()
		{
			AndroidHUD.AndHUD.Shared.Dismiss();
		}
	}
}

/*
 * Launcher activity that initialises Xamarin.Forms, which must happen before the App is built,
 * then loads that App as the activity's content.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace App.Droid
{
	[Activity(Label = "Gas", Icon = "@mipmap/icon", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			global::Xamarin.Forms.Forms.Init(this, bundle);
			LoadApplication(new App());
		}
	}
}

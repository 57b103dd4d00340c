using Android.OS;
using Android.Provider;
using App.Classes.Kit;

[assembly: Xamarin.Forms.Dependency(typeof(App.Droid.Classes.DeviceService))]
namespace App.Droid.Classes
{
	/// <summary>
	/// Device name, installation id and app version as Android reports them.
	/// </summary>
	public class DeviceService : IDeviceService
	{
		public string GetDeviceName()
		{
			return Build.Model;
		}

		public string GetUniqueId()
		{
			return Settings.Secure.GetString(Xamarin.Forms.Forms.Context.ContentResolver, Settings.Secure.AndroidId);
		}

		public string GetAppVersion()
		{
			var context = Xamarin.Forms.Forms.Context;
			return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}
	}
}

/*
 * Contract for reading the device name, a unique id and the app version.
 */
namespace App.Classes.Kit
{
    public interface IDeviceService
    {
        string GetDeviceName();

        string GetUniqueId();

        string GetAppVersion();
    }
}

/*
 * Holds one lazily created, app-wide instance that gets the platform services from the
 * Xamarin.Forms DependencyService, reads device details from the device service, creates the
 * database schema and then opens the welcome page. Initialize must run before ShowHud, HideHud or
 * the device and service properties are used, because each of them stays unset until SetupServices
 * and SetupVariables assign it. The fonts and colors it applies to the HUD and the alert service
 * come from ThemeManager.
 */
using App.Classes;
using App.Classes.Kit;
using App.Classes.Managers;
using System;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace App
{
    public class Global
    {
        public static Global Instance { get { return _lazyInstance.Value; } }
        private Global() { }
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, even when several threads
        /// read Instance at the same time, and the private constructor stops other code from making
        /// a second one.
        /// </summary>
        private static readonly Lazy<Global> _lazyInstance = new Lazy<Global>(() => new Global());


        public IHudService HudService { get; private set; }
        public IAlertService AlertService { get; private set; }
        public ISQLite SQLiteService { get; private set; }
        public IStorage StorageService { get; private set; }
        public IDeviceService DeviceService { get; private set; }
        public IKeyChainService KeyChainService { get; private set; }
        public IDatePickerService DatePickerService { get; private set; }

        public string DeviceId { get; private set; }
        public string DeviceName { get; private set; }
        public string AppVersion { get; private set; }

        public void Initialize()
        {
            SetupServices();
            // Must come after SetupServices, because it reads DeviceService, which is assigned
            // there.
            SetupVariables();
            // Blocks the calling thread until the schema task finishes, so the welcome page opens
            // only after the schema exists. The null-conditional skips the wait when no task is
            // returned.
            DataManager.Instance.CreateSchemaAsync()?.Wait();
            App.CurrentApp.ShowWelcomePage();

        }

        public bool IsConnectionAvailable()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        public bool IsAdminApplication()
        {
            return true;
        }

        public void ShowHud(string message = "")
        {
            HudService.Show(message, ThemeManager.HudFont);
        }

        public void HideHud()
        {
            HudService.Dismiss();
        }

        private void SetupServices()
        {
            DeviceService = DependencyService.Get<IDeviceService>();
            SQLiteService = DependencyService.Get<ISQLite>();
            HudService = DependencyService.Get<IHudService>();
            StorageService = DependencyService.Get<IStorage>();
            KeyChainService = DependencyService.Get<IKeyChainService>();
            DatePickerService = DependencyService.Get<IDatePickerService>();
            
			AlertService = DependencyService.Get<IAlertService>();
			AlertService.TitleFont = ThemeManager.MediumPurpleFont;
			AlertService.MessageFont = ThemeManager.EntryFontPurple;
			AlertService.ButtonTextColor = ThemeManager.AppOrangeColor;
        }

        private void SetupVariables()
        {
            DeviceName = DeviceService.GetDeviceName();
            DeviceId = DeviceService.GetUniqueId();
            AppVersion = DeviceService.GetAppVersion();
        }
    }
}

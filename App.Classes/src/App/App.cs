using System;
using App.Classes;
using App.Classes.Managers;
using App.Classes.Screens;
using App.Classes.Screens.AdminApplication;
using Xamarin.Forms;

namespace App
{
    /// <summary>
    /// The Xamarin.Forms application. Screens reach it through CurrentApp to switch the main page
    /// or to push a page on the side menu's detail.
    /// </summary>
    public class App : Application
    {
        public static App CurrentApp { get; private set; }

        public App()
        {
            CurrentApp = this;
            Global.Instance.Initialize();
        }

        /// <summary>
        /// Shows the logo while the server's settings are read, then the main page for a staff user
        /// whose stored token the server still accepts, else the login page. The customer app goes
        /// straight to its main page.
        /// </summary>
        public async void ShowWelcomePage()
        {
            MainPage = new ContentPage
            {
                BackgroundColor = ThemeManager.WelcomeColor,
                Content = new Image { Source = ThemeManager.Ic_Logo }
            };

            // Only a config the server sent (it carries its update time) replaces the stored settings
            var appConfig = await ApiManager.Instance.GetAppConfig();
            if (appConfig.lastUpdateTime != default(DateTime))
            {
                StorageManager.Instance.SaveAppConfig(appConfig);
            }

            if (Global.Instance.IsAdminApplication())
            {
                var activeToken = StorageManager.Instance.ActiveToken();
                if (!string.IsNullOrEmpty(activeToken) && await ApiManager.Instance.IsActived(activeToken))
                {
                    ShowMainPage();
                }
                else
                {
                    ShowLoginPage();
                }
            }
            else
            {
                ShowMainPage();
            }
        }

        public void ShowLoginPage()
        {
            MainPage = new LoginPage();
        }

        public void ShowMainPage()
        {
            if (Global.Instance.IsAdminApplication())
            {
                MainPage = new MainGlobalPage();
            }
            else
            {
                MainPage = new MainGlobalCusPage();
            }
        }

        public void RefreshMainPage()
        {
            ShowMainPage();
        }

        public void ToggleMenu(bool show)
        {
            var masterDetailPage = MainPage as MasterDetailPage;
            if (masterDetailPage != null)
            {
                masterDetailPage.IsPresented = show;
            }
        }

        public void ShowRegisterCusDevicePage()
        {
            MainPage = new RegisterCusDevicePage();
        }

        public void ShowScannedCustomerPage()
        {
            PushOnDetail(new ScannedCustomerPage());
        }

        public void ShowRegisterDevicePage()
        {
            PushOnDetail(new RegisterCustomerPage());
        }

        public void ShowUnRegisterDevicePage()
        {
            PushOnDetail(new UnregisterDevicePage());
        }

        public void ShowNotificationPage()
        {
            PushOnDetail(new NotificationPage());
        }

        public void ShowSettingsPage()
        {
            PushOnDetail(new SettingsPage());
        }

        public void ShowStoreListPage()
        {
            PushOnDetail(new StoreListMapPage());
        }

        public void ShowShoppingPage()
        {
            PushOnDetail(new ShoppingPage());
        }

        public void ShowPurchaseHistoryCusPage()
        {
            PushOnDetail(new PurchaseHistoryCusPage());
        }

        public async void ShowOkCancelPrompt(string title, string message, string ok, string cancel, Action<bool> callback)
        {
            var confirmed = await Global.Instance.AlertService.DisplayYesNoAlert(title, message, ok, cancel);
            callback?.Invoke(confirmed);
        }

        public void ShowError(string message, string title)
        {
            Global.Instance.AlertService.DisplayAlert(title, message, "OK");
        }

        /// <summary>
        /// Menu pages go on the detail's navigation stack, so Back returns to the main list.
        /// </summary>
        void PushOnDetail(Page page)
        {
            var masterDetailPage = MainPage as MasterDetailPage;
            if (masterDetailPage != null)
            {
                masterDetailPage.Detail.Navigation.PushAsync(page);
            }
        }
    }
}

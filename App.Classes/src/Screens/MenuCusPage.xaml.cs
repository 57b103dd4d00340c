/*
 * Builds the side menu, choosing one list of entries for the admin application and another for the
 * customer application, and fills the header with the name and phone of the active user or the
 * registered customer. The constructor loads the XAML, then builds the list and header, then binds
 * the page to itself, so FooterValue and MenuItems are read after they are filled. Selecting an
 * entry clears the selection, closes the menu and compares the entry's title string against each
 * ThemeManager menu title to pick an App navigation method. Entries are told apart only by title,
 * so each title string used here has to be distinct.
 */
using App.Classes.DTOs;
using App.Classes.Model;
using App.Classes.Managers;
using System.Collections.ObjectModel;
using ImageCircle.Forms.Plugin.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Classes.Screens
{
    public partial class MenuCusPage : ContentPage
    {
        public MenuCusPage()
        {
            InitializeComponent();
            // InitializeMenu uses XAML-named elements such as mListView, NameLbl and
            // CircleImageContainer, so it must run after InitializeComponent.
            InitializeMenu();

            // FooterValue raises no change notification, so the binding context is set only after
            // the footer text has been assigned.
            this.BindingContext = this;

        }
        public string FooterValue { get; set; }
        void InitializeMenu()
        {
            // The char space is concatenated like a string, so the footer reads as the title, one
            // space, then the app version.
            FooterValue = ThemeManager.setting_title_4 + ' ' + Global.Instance.AppVersion;
            _menuItems = new ObservableCollection<MenuModel>();


            // Admin builds always get seven entries, ending with logout. Customer builds get six,
            // plus an unregister entry only when a registered device with a non-empty deviceId is
            // stored.
            if (Global.Instance.IsAdminApplication())
            {
                var menuStoreList = new MenuModel(ThemeManager.menu_0, ThemeManager.Ic_Customers);
                _menuItems.Add(menuStoreList);

                var menuScannedCustomer = new MenuModel(ThemeManager.menu_1, ThemeManager.Ic_History);
                _menuItems.Add(menuScannedCustomer);

                var menuRegisterDevice = new MenuModel(ThemeManager.menu_2, ThemeManager.Ic_Add_Device);
                _menuItems.Add(menuRegisterDevice);

                var menuUnregisterMyDevice = new MenuModel(ThemeManager.menu_5, ThemeManager.Ic_Remove_Device);
                _menuItems.Add(menuUnregisterMyDevice);

                var menuNotification = new MenuModel(ThemeManager.menu_14, ThemeManager.Ic_Thongbao);
                _menuItems.Add(menuNotification);

                var menuSetting = new MenuModel(ThemeManager.menu_15, ThemeManager.Ic_Caidat);
                _menuItems.Add(menuSetting);

                var menuLogout = new MenuModel(ThemeManager.logout, ThemeManager.Ic_Logout);
                _menuItems.Add(menuLogout);
            }
            else
            {
                var menuRequestGas = new MenuModel(ThemeManager.menu_10, ThemeManager.Ic_Goigas);
                _menuItems.Add(menuRequestGas);

                var menuViewRequestList = new MenuModel(ThemeManager.menu_11, ThemeManager.Ic_Viewgas);
                _menuItems.Add(menuViewRequestList);

                var menuViewShopping = new MenuModel(ThemeManager.menu_12, ThemeManager.Ic_Muasam);
                _menuItems.Add(menuViewShopping);

                var menuHistory = new MenuModel(ThemeManager.menu_13, ThemeManager.Ic_History);
                _menuItems.Add(menuHistory);

                var menuNotification = new MenuModel(ThemeManager.menu_14, ThemeManager.Ic_Thongbao);
                _menuItems.Add(menuNotification);

                var menuSetting = new MenuModel(ThemeManager.menu_15, ThemeManager.Ic_Caidat);
                _menuItems.Add(menuSetting);

                var registeredDevice = StorageManager.Instance.RegisterDevice();
                if (registeredDevice != null && !string.IsNullOrEmpty(registeredDevice.deviceId))
                {
                    // The customer unregister entry uses the logout icon, but it is matched by the
                    // menu_5 title, not by logout.
                    var menuUnregister = new MenuModel(ThemeManager.menu_5, ThemeManager.Ic_Logout);
                    _menuItems.Add(menuUnregister);
                }
             
            }
            // OnSelectedItem picks its action by matching these titles, so a title changed here
            // must also be changed there.
            mListView.ItemSelected += OnSelectedItem;
            // The field was filled directly rather than through the MenuItems setter, so the
            // change notification is raised by hand.
            this.OnPropertyChanged("MenuItems");

            // Every user gets the same 100 by 100 circular avatar with a one-point white border,
            // loaded from a remote image.
            CircleImage imgAva = new CircleImage()
            {
                BorderColor = Color.White,
                BorderThickness = 1,
                HeightRequest = 100,
                WidthRequest = 100,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center,
                Source = ImageSource.FromUri(new Uri("http://megatest.vn/wp-content/uploads/2017/08/cach-ve-chibi-tu-anh-that-hinh-anh1.jpg"))

            };
            CircleImageContainer.Children.Add(imgAva);

            if (Global.Instance.IsAdminApplication())
            {
                // The admin header shows the stored user only while its activeToken is non-empty.
                // Otherwise it falls back to the generic customer_info text and hides the phone
                // row.
                var userLogin = StorageManager.Instance.ActivedUser();
                if (userLogin != null && !string.IsNullOrEmpty(userLogin.activeToken))
                {
                    if (userLogin.userName != null)
                        NameLbl.Text = userLogin.userName;
                    else
                        NameLbl.Text = ThemeManager.customer_info;

                    // Only the container is toggled here, whereas the customer branch below also
                    // toggles PhoneLbl itself.
                    if (string.IsNullOrEmpty(userLogin.phoneNumber))
                    {
                        PhoneConrainer.IsVisible = false;
                    }
                    else
                    {
                        PhoneConrainer.IsVisible = true;
                        PhoneLbl.Text = userLogin.phoneNumber;
                    }
                }
                else
                {
                    NameLbl.Text = ThemeManager.customer_info;
                    PhoneConrainer.IsVisible = false;
                }
            }
            else
            {
                var registeredDevice = StorageManager.Instance.RegisterDevice();
                if (registeredDevice != null && !string.IsNullOrEmpty(registeredDevice.deviceId))
                {
                    if (registeredDevice.customer?.name != null)
                        NameLbl.Text = registeredDevice.customer.name;
                    else
                        NameLbl.Text = ThemeManager.customer_info;

                    // The null-conditional makes registerPhone null when the device has no
                    // customer, which hides the phone row just as an empty number does.
                    string registerPhone = registeredDevice.customer?.phoneNumber();

                    if (string.IsNullOrEmpty(registerPhone))
                    {
                        PhoneConrainer.IsVisible = false;
                        PhoneLbl.IsVisible = false;
                    }
                    else
                    {
                        PhoneConrainer.IsVisible = true;
                        PhoneLbl.IsVisible = true;
                        PhoneLbl.Text = registerPhone;
                    }
                }
                else
                {
                    NameLbl.Text = ThemeManager.customer_info;
                    PhoneConrainer.IsVisible = false;
                    PhoneLbl.IsVisible = false;
                }
            }
        }

        void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with a null item, and this
            // return stops that second call from dispatching anything.
            if (e.SelectedItem == null)
            {
                return;
            }
            string menuTitle = ((MenuModel)e.SelectedItem).Title;
           
            // Clearing the selection lets the same entry be tapped again later.
            mListView.SelectedItem = null;
            // The menu is closed before any navigation or prompt is shown.
            App.CurrentApp.ToggleMenu(false);
            if (menuTitle.Equals(ThemeManager.menu_0))
            {
            }
            else if(menuTitle.Equals(ThemeManager.menu_1))
            {
                App.CurrentApp.ShowScannedCustomerPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_2))
            {
                App.CurrentApp.ShowRegisterDevicePage();
            }
            else if (menuTitle.Equals(ThemeManager.logout))
            {
                StorageManager.Instance.DeactiveUser();
                App.CurrentApp.ShowLoginPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_10))
            {
                App.CurrentApp.ShowStoreListPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_11))
            {
                // The request-list entry has no page of its own; it refreshes the main page
                // instead.
                App.CurrentApp.RefreshMainPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_12))
            {
                App.CurrentApp.ShowShoppingPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_13))
            {
                App.CurrentApp.ShowPurchaseHistoryCusPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_14))
            {
                 App.CurrentApp.ShowNotificationPage();
            }
            else if (menuTitle.Equals(ThemeManager.menu_15))
            {
                 App.CurrentApp.ShowSettingsPage();
            }
            else if(menuTitle.Equals(ThemeManager.menu_5)) // Huy dang ky thiet bi
            {

                // Admin builds open a separate unregister page. Customer builds only ask for
                // confirmation and then clear the stored registration here.
                if (Global.Instance.IsAdminApplication())
                {
                    App.CurrentApp.ShowUnRegisterDevicePage();
                }
                else
                {
                    App.CurrentApp.ShowOkCancelPrompt(null, ThemeManager.unregister_device_desc, ThemeManager.unregister_device_confirm, ThemeManager.unregister_device_cancel, delegate (bool confirmed) {
                        // Only a confirmed prompt clears the stored registration and opens the
                        // customer registration page; cancelling leaves everything as it was.
                        if (confirmed)
                        {
                            StorageManager.Instance.UnregisterDevice();
                            App.CurrentApp.ShowRegisterCusDevicePage();
                        }
                    });
                }
            }
        }


        private ObservableCollection<MenuModel> _menuItems;

        /// <summary>
        /// Raises a change only when a different collection instance is assigned; items added to or
        /// removed from the collection are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<MenuModel> MenuItems
        {
            get
            {
                return _menuItems;
            }
            set
            {
                if (_menuItems != value)
                {
                    _menuItems = value;
                    OnPropertyChanged("MenuItems");
                }
            }
        }
    }
}

/*
 * Shows one customer's gas readings (remaining gas, temperature, leakage), the update time and the
 * contact details, and keeps them fresh with a polling timer. Data comes from the constructor, the
 * device registration, a load on each appearance, timer ticks, or a save on the settings page.
 * Every path ends in ShowGasInfo, which starts or restarts the timer. The isShown flag is set by
 * OnAppearing and OnDisappearing and gates StartJobScheduler, so polling runs only while the page
 * is visible.
 */
using System;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// ReSharper disable once CheckNamespace
namespace App.Classes.Screens
{
    public partial class CustomerPage : ContentPage
    {
        /// <summary>
        /// Backing field for CustomerInfo; change it through the property so bindings are notified.
        /// </summary>
        private CustomerInfo _customerInfo;

        private string _updatingStatus;

        /// <summary>
        /// Created once, on the first StartJobScheduler call while shown, and only when the
        /// configured period is positive; it stays null otherwise.
        /// </summary>
        private SyncGasInfoTimer syncJobTimer;

        /// <summary>
        /// True between OnAppearing and OnDisappearing; StartJobScheduler does nothing while it is
        /// false.
        /// </summary>
        private bool isShown;

        public DisplayGasInfo DisplayGasInfo { get; set; }

        public bool IsLoadedData { get; set; }

        public event HandlerInterface.DisplayGasInfoSavedHandler OnSavedGasInfo;

        public CustomerPage()
        {
            this.InitializeComponent();

            this.Initialize();
        }

        public CustomerPage(CustomerInfo customerInfo = null, DisplayGasInfo displayGasInfo = null)
        {
            this.InitializeComponent();

            this.Initialize(customerInfo, displayGasInfo);
        }

        /// <summary>
        /// Binds the page to itself, picks the customer, and adds the settings button. It draws any
        /// data it was given, but the timer cannot start here because isShown is still false until
        /// OnAppearing.
        /// </summary>
        private void Initialize(CustomerInfo customerInfo = null, DisplayGasInfo displayGasInfo = null)
        {
            BindingContext = this;

            CustomerInfo = customerInfo;
            DisplayGasInfo = displayGasInfo;

            // for user unregistered
            if (customerInfo == null)
            {
                // RegisterDevice
                RegisterDevice registerDevice = StorageManager.Instance.RegisterDevice();
                // With no customer passed in, the registered device supplies one, but only when it
                // has a non-empty deviceId; otherwise CustomerInfo stays null and every load path
                // skips the API call.
                if (registerDevice != null && !string.IsNullOrEmpty(registerDevice.deviceId))
                {
                    CustomerInfo = new CustomerInfo();
                    CustomerInfo.deviceId = registerDevice.deviceId;
                    CustomerInfo.code = registerDevice.customerCode;
                    // Falls back to the generic customer-info label when the registration has no
                    // customer or no name, so the title is never empty in that case.
                    CustomerInfo.name = registerDevice.customer != null && registerDevice.customer.name != null
                        ? registerDevice.customer.name
                        : ThemeManager.customer_info;
                    CustomerInfo.address = registerDevice.customer != null && registerDevice.customer.address != null
                        ? registerDevice.customer.address
                        : "";
                }
            }
            
            this.ToolbarItems.Add(new ToolbarItem(ThemeManager.menu_15, ThemeManager.Ic_Settings_Small,
                () =>
                {
                    // The settings button does nothing until gas data exists, since the settings
                    // page is built from it.
                    if (DisplayGasInfo != null)
                    {
                        // Polling is paused while settings is open; it restarts on the next
                        // OnAppearing.
                        this.StopJobSchedulerAction();

                        CustomerSettingsPage page = new CustomerSettingsPage(CustomerInfo, DisplayGasInfo);
                        page.OnSavedGasInfo += OnGasInfoSavedHandler;
                        Navigation.PushAsync(page);
                    }
                }, ToolbarItemOrder.Default, 0));

            // Null when no customer could be found, which leaves the title blank.
            Title = CustomerInfo?.name;

            if (DisplayGasInfo != null)
            {
                ShowGasInfo();

                IsLoadedData = true;
                OnPropertyChanged("IsLoadedData");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Must be set before loading, because the load ends in ShowGasInfo and
            // StartJobScheduler, which only starts the timer while isShown is true.
            this.isShown = true;
            LoadDataFromApi(false);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing the flag first means a load that finishes after the page is hidden cannot
            // restart the timer that is stopped next.
            this.isShown = false;
            this.StopJobSchedulerAction();
        }

        /// <summary>
        /// Runs when the settings page saves. It applies the new data on the main thread, redraws
        /// it, tries to restart polling, and passes the data on to this page's own OnSavedGasInfo
        /// subscribers. A null result is ignored, so the old data stays.
        /// </summary>
        private void OnGasInfoSavedHandler(DisplayGasInfo displayGasInfo)
        {
            Device.BeginInvokeOnMainThread(() =>
            { 
                if (displayGasInfo != null)
                {
                    DisplayGasInfo = displayGasInfo;

                    IsLoadedData = true;
                    OnPropertyChanged("IsLoadedData");

                    ShowGasInfo();
                    StartJobScheduler();

                    OnSavedGasInfo?.Invoke(DisplayGasInfo);
                }
            });
        }

        private void StartJobScheduler()
        {
            // A load that ends while the page is hidden leaves polling stopped.
            if (!this.isShown)
            {
                return;
            }

            // The polling period is read from config only when the timer is built; a later config
            // change has no effect until a new page is created.
            if (syncJobTimer == null)
            {
                // The config value is in minutes; e.g. 5 gives a 5-minute period. Zero or negative
                // disables polling entirely.
                float pollingPeriodMinutes = StorageManager.Instance.AppConfig().poolingPeriod_m;

                if (pollingPeriodMinutes > 0)
                {
                    this.syncJobTimer = new SyncGasInfoTimer(
                        TimeSpan.FromMinutes(pollingPeriodMinutes), this.StartJobSchedulerAction);

                    this.syncJobTimer.Start();
                }
            }
            else
            {
                // An existing timer is stopped and started again instead of being replaced, so
                // each redraw restarts the same timer.
                this.syncJobTimer.Stop();
                this.syncJobTimer.Start();
            }
        }

        /// <summary>
        /// Timer callback: each tick is a silent background load, with no HUD or alert.
        /// </summary>
        private void StartJobSchedulerAction()
        {
            this.LoadDataFromApi(true);
        }

        private void StopJobSchedulerAction()
        {
            if (this.syncJobTimer != null)
            {
                this.syncJobTimer.Stop();
            }
        }

        /// <summary>
        /// Shared by OnAppearing (foreground) and timer ticks (background). UI changes after the
        /// await are marshalled to the main thread.
        /// </summary>
        private async void LoadDataFromApi(bool runInBackground = false)
        {
            IsLoadedData = false;
            // This text stays visible until ShowGasInfo replaces it with the last-update time, or
            // with null when there is no data.
            UpdatingStatus = ThemeManager.updating;

            if (runInBackground)
            {
                // A background refresh fails silently: with no connection or no customer, the
                // screen is redrawn from the data it had, which reschedules the timer.
                if (Global.Instance.IsConnectionAvailable() && CustomerInfo != null)
                {
				    // If this returns null, nothing is redrawn and StartJobScheduler is not called
				    // on this path.
				    var displayGasInfo = await DisplayGasInfo.LoadData(CustomerInfo.code, CustomerInfo.deviceId);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayGasInfo != null)
                        {
                            DisplayGasInfo = displayGasInfo;
                            ShowGasInfo();

                            IsLoadedData = true;
                            OnPropertyChanged("IsLoadedData");

                            // ShowGasInfo has already restarted the timer once, so this is a
                            // second restart of the same timer.
                            StartJobScheduler();
                        }
                    });
                }
                else
                {
                    ShowGasInfo();
                }
            }
            else 
            {
                // On the foreground path every outcome either shows data or calls
                // StartJobScheduler, so polling resumes after a failed or skipped load; without a
                // connection or a customer the screen is redrawn from the data it had.
                if (!Global.Instance.IsConnectionAvailable())
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The alert is shown on every foreground load without a connection,
                        // including each time the page reappears.
                        Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");

                        ShowGasInfo();
                    });
                }
                else if (CustomerInfo != null)
                {
                    // The HUD blocks the screen during the foreground load and is hidden on the
                    // main thread whether or not data came back.
                    Global.Instance.ShowHud("");

                    var displayGasInfo = await DisplayGasInfo.LoadData(CustomerInfo.code, CustomerInfo.deviceId);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Global.Instance.HideHud();

                        // A successful load also restarts the timer, through ShowGasInfo.
                        if (displayGasInfo != null)
                        {
                            DisplayGasInfo = displayGasInfo;
                            ShowGasInfo();

                            IsLoadedData = true;
                            OnPropertyChanged("IsLoadedData");
                        }
                        else
                        {
                            // A failed load keeps whatever readings were already on screen; only
                            // the timer is restarted.
                            this.StartJobScheduler();
                        }
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.ShowGasInfo();
                    });
                }
            }
        }

        /// <summary>
        /// Raises a change only when a different reference is assigned; setting the same object
        /// again does not notify bindings.
        /// </summary>
        public CustomerInfo CustomerInfo
        {
            get
            {
                return _customerInfo;
            }
            set
            {
                if (_customerInfo != value)
                {
                    _customerInfo = value;
                    this.OnPropertyChanged("CustomerInfo");
                }
            }
        }

        public string UpdatingStatus
        {
            get
            {
                return _updatingStatus;
            }
            set
            {
                if (_updatingStatus != value)
                {
                    this._updatingStatus = value;
                    this.OnPropertyChanged("UpdatingStatus");
                }
            }
        }

        /// <summary>
        /// Refreshes every displayed reading and the update status from DisplayGasInfo, shows "--"
        /// and no status when there is none, and always ends by (re)starting the polling timer.
        /// </summary>
        private void ShowGasInfo()
        {
            // up numbers
            if (DisplayGasInfo != null)
            {
                // The three header figures show "--" when there is no data.
                result_title_1.Text = DisplayGasInfo.GasWeightString();
                result_title_2.Text = DisplayGasInfo.GasBottleWeightString();
                result_title_3.Text = DisplayGasInfo.GasRegulatorWeightString();
            }
            else
            {
                result_title_1.Text = "--";
                result_title_2.Text = "--";
                result_title_3.Text = "--";
            }

            // Only the three header figures above are reset when data is missing; the other labels
            // and images keep the values from the last successful draw.
            if (DisplayGasInfo != null)
            {
                // gas remain
                this.GasWeight.Text = DisplayGasInfo.GasRemainWeight();
                this.GasWeightImage.Source = DisplayGasInfo.GasWeightImage();

                // temperature
                this.Temperature.Text = DisplayGasInfo.Temperature();
                this.TemperatureImage.Source = DisplayGasInfo.TemperatureImage();

                // gas leakage
                this.GasLeakage.Text = DisplayGasInfo.GasLeakageString();
                this.GasLeakageImage.Source = DisplayGasInfo.GasLeakageImage();
                this.GasLeakageStatus.Text = DisplayGasInfo.GasLeakageStatus();

                // up numbers
                result_title_4.Text = DisplayGasInfo.GasRemainWeight();
                result_title_5.Text = DisplayGasInfo.GasLeakageString();
                result_title_6.Text = DisplayGasInfo.Temperature();

                // Day-month-year with a 24-hour time, after the localized "updated at" label.
                UpdatingStatus = ThemeManager.update_at + " " + DisplayGasInfo
                    .LastUpdatedTime()
                    .ToString("dd-MM-yyyy HH:mm:ss");
				
                // Contact numbers and website come from app config and are refreshed on each draw
                // that has data.
                AppConfig appConfig = StorageManager.Instance.AppConfig();
                this.PhoneNumber1.Text = appConfig.phoneContact_1;
                this.PhoneNumber2.Text = appConfig.phoneContact_2;
                this.WebSite.Text = appConfig.website;
                
                StartJobScheduler();
            }
            else
            {
                UpdatingStatus = null;
                StartJobScheduler();
            }
        }
    }
}

/*
 * Shows the gas readings of one customer's device and keeps them refreshed while the page is
 * visible. Initialize picks the customer from the admin caller, from the stored registered device,
 * or neither, then LoadDataFromApi fetches a DisplayGasInfo. ShowGasInfo copies it onto the labels
 * and ends by calling StartJobScheduler, whose timer ticks call LoadDataFromApi(true) again, so
 * loading, redrawing and polling form one loop. OnAppearing and OnDisappearing set isShown and
 * start or stop that loop, and tapping the info area opens CustomerPage, whose saved data flows
 * back here and on to OnSavedGasInfo subscribers.
 */
using System;
using System.Collections.ObjectModel;
using CarouselView.FormsPlugin.Abstractions;

using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using App.Classes.Screens.AdminApplication;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Raised only from OnGasInfoSavedHandler, after CustomerPage reports a non-null save and
        /// this page has redrawn with it.
        /// </summary>
        public event HandlerInterface.DisplayGasInfoSavedHandler OnSavedGasInfo;

        public DisplayGasInfo DisplayGasInfo { get; set; }
        public bool IsLoadedData { get; set; } // Determine if information about device has been load before and display

        /// <summary>
        /// Read by the carousel binding set up in InitCarousel; it raises no change notification,
        /// so the binding sees only the value present when the binding is made.
        /// </summary>
        public ObservableCollection<View> CarouselItemSource { get; set; }

        // Test image url
        string test_Image_Url_0 = "http://images.example:8080/gallery/hinh1.jpg";
        string test_Image_Url_1 = "http://images.example:8080/gallery/hinh2.jpg";
        string test_Image_Url_2 = "http://images.example:8080/gallery/hinh3.jpg";
        
        public MainPage()
        {
            this.InitializeComponent();
            Initialize();
        }

        public MainPage(CustomerInfo info = null)
        {
            this.InitializeComponent();
            Initialize(info);
        }

        public void Initialize(CustomerInfo info = null)
        {
            // The page is its own binding source, so bindings to IsLoadedData, UpdatingStatus,
            // CustomerInfo and CarouselItemSource resolve against this page's properties.
            BindingContext = this;

            if (Global.Instance.IsAdminApplication())
            {
                this.CustomerInfo = info;
                this.Title = this.CustomerInfo.name;

                ToolbarItems.Add(new ToolbarItem("Refresh", ThemeManager.Ic_Cached, () => {
                    // Polling is stopped before a manual refresh so no tick starts a second load
                    // meanwhile; the ShowGasInfo that follows a load restarts it.
                    StopJobSchedulerAction();
                    LoadDataFromApi();
                }));

                this.RegisterSettingBtnContainer.IsVisible = false;

               
                LoadDataFromApi();
                InitCarousel(true);
            }
            else
            {
                var registerDevice = StorageManager.Instance.RegisterDevice();
                if (registerDevice != null && !String.IsNullOrEmpty(registerDevice.deviceId))
                {
                    ToolbarItems.Add(new ToolbarItem("Refresh", ThemeManager.Ic_Cached, () => {
                        StopJobSchedulerAction();
                        LoadDataFromApi();
                    }));
                    this.CustomerInfo = new CustomerInfo();
                    this.CustomerInfo.deviceId = registerDevice.deviceId;
                    this.CustomerInfo.code = registerDevice.customerCode;
                    // When the stored record has no customer or no name, the title falls back to
                    // ThemeManager.customer_info; the address falls back to an empty string.
                    this.CustomerInfo.name = registerDevice.customer != null && registerDevice.customer.name != null ? registerDevice.customer.name : ThemeManager.customer_info;
                    this.CustomerInfo.address = registerDevice.customer != null && registerDevice.customer.address != null ? registerDevice.customer.address : "";
                    this.Title = this.CustomerInfo.name;

                    this.RegisterSettingBtnContainer.IsVisible = false;

                    LoadDataFromApi();
                    InitCarousel(true);
                }
                else
                {
                    // No device is registered, so nothing will be fetched: the data is marked
                    // loaded at once and ShowGasInfo below draws the disconnected state with
                    // CustomerInfo left null.
                    IsLoadedData = true;
                    OnPropertyChanged("IsLoadedData");

                    this.Title = ThemeManager.menu_11;
                    InitCarousel(false);
                    this.CustomerAddress.IsVisible = false;

                    ShowGasInfo();
                }
            }

            HandleClickOnInfoView();
        }

        #region handle reaction when touch on GestureRecognizers
        void HandleClickOnInfoView()
        {
            InfoContainer.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { OpenDetailsPage(); })
            });
        }
        #endregion

        #region Carousel
        void InitCarousel(bool isRegister)
        {
            ObservableCollection<View> views = new ObservableCollection<View>();

            //add some items
            views.Add(new Image {
                Source = test_Image_Url_0,
                Aspect = Aspect.Fill
            });

            views.Add(new Image {
                Source = test_Image_Url_1,
                Aspect = Aspect.Fill
            });

            views.Add(new Image {
                Source = test_Image_Url_2,
                Aspect = Aspect.Fill
            });

            // Assigned before the binding is created on the carousel, so the binding picks up
            // these three images.
            this.CarouselItemSource = views;
            var carousel = new CarouselViewControl
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Each item in the source is already an Image view, and the template type is Image.
            carousel.ItemTemplate = new DataTemplate(typeof(Image));
            carousel.ShowIndicators = true;
            carousel.InterPageSpacing = 0;

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            grid.Children.Add(carousel, 0, 0);
            Container.Children.Add(grid);

            // Do binding
            carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "CarouselItemSource");
        }

        #endregion
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set before the load so that the ShowGasInfo it leads to may start the timer;
            // StartJobScheduler does nothing while isShown is false.
            isShown = true;
            LoadDataFromApi();
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            isShown = false;
            // Hiding the page halts polling; OnAppearing reloads and the resulting redraw restarts
            // it.
            StopJobSchedulerAction();
        }

        /// <summary>
        /// Created lazily by StartJobScheduler and reused for the page's lifetime; null means
        /// polling has never started.
        /// </summary>
        SyncGasInfoTimer syncJobTimer;
        bool isShown;


        void StartJobScheduler()
        {
            // The timer is built only once, and only when the configured period is above zero; the
            // period is read only then. While it stays null, each call reads the config again, so
            // a period of zero or less means no polling. Later calls stop and restart it, so the
            // next tick is a full period after the latest refresh. A load that ends while the page
            // is hidden leaves polling stopped.
            if (!isShown)
            {
                return;
            }
            if (syncJobTimer == null)
            {
                var period = StorageManager.Instance.AppConfig().poolingPeriod_m;
                if (period > 0)
                {
                    syncJobTimer = new SyncGasInfoTimer(TimeSpan.FromMinutes(period), StartJobSchedulerAction);
                    syncJobTimer.Start();
                }
            } else
            {
                syncJobTimer.Stop();
                syncJobTimer.Start();
            }
        }

        void StartJobSchedulerAction()
        {
			// Ticks take the background path, which shows no hud and no alert.
			LoadDataFromApi(true);
        }

        void StopJobSchedulerAction()
        {
            if (syncJobTimer != null)
            {
                syncJobTimer.Stop();
            }
        }

        #region Loading data from server
        async void LoadDataFromApi(bool runInBackground = false)
        {
            IsLoadedData = false;
            // Shown while loading; ShowGasInfo later replaces it with the last-updated time, or
            // clears it when there is no data.
            UpdatingStatus = ThemeManager.updating;


            // Timer ticks take this path: no hud and no alert; when offline or when no customer is
            // set, the screen is redrawn from the data it had.
            if (runInBackground)
            {
				if (Global.Instance.IsConnectionAvailable() && CustomerInfo != null)
				{
                    // The fetch runs off the UI thread, so the result is applied inside
                    // BeginInvokeOnMainThread before any label is touched.
                    var displayGasInfo = await DisplayGasInfo.LoadData(CustomerInfo.code, CustomerInfo.deviceId);
					Device.BeginInvokeOnMainThread(() => {
						// A null result keeps the previous DisplayGasInfo and status text and
						// skips ShowGasInfo, so StartJobScheduler is not reached from this load.
						if (displayGasInfo != null)
						{
							this.DisplayGasInfo = displayGasInfo;
							IsLoadedData = true;
							OnPropertyChanged("IsLoadedData");
							ShowGasInfo();
						}
					});
				}
				else
				{
					ShowGasInfo();
				}
            }

			else if(!Global.Instance.IsConnectionAvailable())
			{
				// The alert and redraw are marshalled to the main thread because this path may run
				// after earlier awaits on other threads.
				Device.BeginInvokeOnMainThread(() => {
					Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                    // With no connection the screen is redrawn from the data it had, which starts
                    // the timer, so polling still retries later.
                    ShowGasInfo();
                });
			}
            else if (CustomerInfo != null)
            {
                // Only the foreground path shows the hud; it is hidden inside the main-thread
                // callback whether or not data came back.
                Global.Instance.ShowHud();

                var displayGasInfo = await DisplayGasInfo.LoadData(CustomerInfo.code, CustomerInfo.deviceId);
                Device.BeginInvokeOnMainThread(() => {
					Global.Instance.HideHud();
                    if (displayGasInfo != null)
					{
						this.DisplayGasInfo = displayGasInfo;
                        IsLoadedData = true;
						OnPropertyChanged("IsLoadedData");
						ShowGasInfo();
					}
                });
            }
            else
            {
                // No customer is set, as on an unregistered device, so the screen redraws from
                // whatever DisplayGasInfo it holds.
                ShowGasInfo();
            }
        }
        #endregion

        #region Binding observers

		string _updatingStatus;
		/// <summary>
		/// Setting the same instance again raises no notification; only a different reference does.
		/// </summary>
		public CustomerInfo CustomerInfo
        {
            get { return _customerInfo; }
            set
            {
                if (_customerInfo != value)
                {
                    _customerInfo = value;
                    OnPropertyChanged("CustomerInfo");
                }
            }
        }

		public string UpdatingStatus
		{
			get { return _updatingStatus; }
			set
			{
				if (_updatingStatus != value)
				{
					_updatingStatus = value;
                    OnPropertyChanged("UpdatingStatus");
				}
			}
		}

        CustomerInfo _customerInfo;
        #endregion

        #region Handle GUI update when data loaded and called by event handler
        /// <summary>
        /// Every path ends in StartJobScheduler, so each redraw, whether after a load, a failed
        /// connection or a save from CustomerPage, restarts the polling period.
        /// </summary>
        void ShowGasInfo()
        {
            if (this.DisplayGasInfo != null)
            {
                this.deviceName.Text = this.DisplayGasInfo.GasName();
                this.GasRemain.Text = this.DisplayGasInfo.GasRemainWeight();
                this.Temperature.Text = this.DisplayGasInfo.Temperature();
                this.GasLeakageStatus.Text = this.DisplayGasInfo.GasLeakageStatus();
                this.GasLeakagePercent.Text = this.DisplayGasInfo.GasLeakageString();

                // IsConnected selects both the text and its colour: connected in blue,
                // disconnected in red.
                if (this.DisplayGasInfo.IsConnected())
                {
                    this.ConnectionStatus.Text = ThemeManager.status_connected;
                    this.ConnectionStatus.TextColor = ThemeManager.Blue;
                }
                else
                {
                    this.ConnectionStatus.Text = ThemeManager.status_disconnected;
                    this.ConnectionStatus.TextColor = ThemeManager.Red;
                }

                this.GasWeightImage.Source = this.DisplayGasInfo.GasWeightImage();
                this.GasLeakageImage.Source = this.DisplayGasInfo.GasLeakageImage();
                
                // Formatted as two-digit day and month, four-digit year, then 24-hour time with
                // seconds, all separated as the pattern shows.
                this.UpdatingStatus = this.DisplayGasInfo.LastUpdatedTime().ToString("dd-MM-yyyy HH:mm:ss");
                this.NavigateIcon.IsVisible = true;
            }
            else 
            { 
                this.ConnectionStatus.Text = ThemeManager.status_disconnected;
                this.ConnectionStatus.TextColor = ThemeManager.Red;
                // Clearing the status removes the updating text set by LoadDataFromApi when there
                // is nothing to show.
                this.UpdatingStatus = null;
            }


			StartJobScheduler();
        }
        #endregion

        void OnSettingDeviceButtonClicked(object sender, EventArgs e)
        {
        }

        void OnRegisterDeviceButtonClicked(object sender, EventArgs e)
        {
            // The stored registration is removed before the registration page is shown, so the
            // device has to be registered again.
            StorageManager.Instance.UnregisterDevice();
            App.CurrentApp.ShowRegisterCusDevicePage();
        }

        #region push to Detail page

        void OpenDetailsPage()
        {
            // Without a customer, as on an unregistered device, tapping the info area does
            // nothing.
            if (CustomerInfo != null)
            {
                CustomerPage page = new CustomerPage(CustomerInfo,this.DisplayGasInfo);
                // Each tap creates a new CustomerPage and subscribes to it, so saves from that
                // page come back through OnGasInfoSavedHandler.
                page.OnSavedGasInfo += OnGasInfoSavedHandler;
                this.Navigation.PushAsync(page);
            }
        }

        void OnGasInfoSavedHandler(DisplayGasInfo displayGasInfo)
        {
            // Marshalled to the main thread because the save event may be raised from another
            // thread; a null result is ignored.
            Device.BeginInvokeOnMainThread(() => {
                if (displayGasInfo != null)
                {
                    this.DisplayGasInfo = displayGasInfo;
                    IsLoadedData = true;
                    OnPropertyChanged("IsLoadedData");
                    ShowGasInfo();
                    // Forwards the saved data to this page's own subscribers after the local
                    // redraw, so a page that opened this one also learns of the change.
                    OnSavedGasInfo?.Invoke(this.DisplayGasInfo);
                }
            });
        }
        #endregion
    }
}

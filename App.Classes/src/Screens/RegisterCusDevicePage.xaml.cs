/*
 * Registers this device for a customer by reading a code with the ZXing camera scanner, then
 * sending it to the API with the device id and name. A scan result is handled on the main thread:
 * analysis stops, BarCode is set and RegisterDevice runs, which on success saves the returned
 * registration, starts a token update and opens the main page. The page binds to itself, so
 * BarCode and RegisterIsEnabled drive the XAML. Scanning is paused while the page is hidden and
 * resumed when it shows, and an animated line sweeps the scanner area for as long as the page has
 * a parent.
 */
using App.Classes.DTOs;
using App.Classes.Managers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace App.Classes.Screens
{
    public partial class RegisterCusDevicePage : ContentPage
    {
        ZXingScannerView zxingView;
        BoxView zxingAnimatedView;
        string _barCode;
        bool _registerIsEnabled;
        /// <summary>
        /// Also raises RegisterIsEnabled, because that value is computed from BarCode and has no
        /// change of its own to report.
        /// </summary>
        public string BarCode
        {
            get { return _barCode; }
            set
            {
                if (_barCode != value)
                {
                    _barCode = value;
                    this.OnPropertyChanged("BarCode");
                    this.OnPropertyChanged("RegisterIsEnabled");
                }
            }
        }

        public bool RegisterIsEnabled
        {
            // True only when the code has a non-whitespace character; null, empty or all-space
            // codes give false.
            get { return !string.IsNullOrWhiteSpace(BarCode); }
            set
            {
                if (_registerIsEnabled != value)
                {
                    _registerIsEnabled = value;
                    this.OnPropertyChanged("RegisterIsEnabled");
                }
            }
        }



        public RegisterCusDevicePage()
        {
            this.InitializeComponent();
            this.BindingContext = this;
            // Adds views to scannerContainer from the XAML, so it must follow InitializeComponent.
            CreateZXingScannerView();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Scanning resumes every time the page is shown, because leaving it turns analysis
            // and the camera off.
            if (zxingView != null)
            {
                zxingView.IsAnalyzing = true;
                zxingView.IsScanning = true;
            }
        }

        protected override void OnDisappearing()
        {
            if (zxingView != null)
            {
                // Analysis and the camera stop while the page is hidden so a code seen off screen
                // cannot trigger registration and the camera is released.
                zxingView.IsAnalyzing = false;
                zxingView.IsScanning = false;
            }
            base.OnDisappearing();
        }


        public void CreateZXingScannerView()
        {
            // White box placed beneath the camera view in the same grid.
            BoxView scannerBackground = new BoxView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };

            // Scan line two units high; AnimateScanLine moves it up and down.
            zxingAnimatedView = new BoxView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 2,
                MinimumHeightRequest = 3,
                BackgroundColor = ThemeManager.TextMainColor,
            };

            zxingView = new ZXingScannerView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true,
                IsAnalyzing = true,
                IsScanning = true,
                IsTorchOn = false
            };

            // Results are marshalled to the main thread because the handler updates views and
            // bound properties.
            zxingView.OnScanResult += (result) =>
            Device.BeginInvokeOnMainThread(async () =>
            {
                Global.Instance.ShowHud("");
                // Analysis stops so no further results are raised while this one is handled. The
                // camera stays on, and OnRescanButtonClicked or OnAppearing turns analysis back
                // on.
                zxingView.IsAnalyzing = false;
                // The progress indicator stays up for 1.5 seconds before the code is applied.
                await Task.Delay(1500);
                zxingAnimatedView.IsVisible = false;
                // Setting BarCode also raises RegisterIsEnabled, so bound controls update before
                // registration starts.
                BarCode = result.Text;
                Global.Instance.HideHud();
                if (BarCode != null && BarCode.Length > 0)
                {
                    RegisterDevice();
                }
            });



            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ThemeManager.Transparent
            };
            // Grid children added later draw on top, so the camera view covers the white
            // background.
            grid.Children.Add(scannerBackground);
            grid.Children.Add(zxingView);

            scannerContainer.Children.Add(grid);
            // The scan line is added to scannerContainer after the grid, so it draws over the
            // scanner.
            scannerContainer.Children.Add(zxingAnimatedView);

            // Started once here; the loop ends by itself when the page loses its parent.
            AnimateScanLine();
        }


        void OnRescanButtonClicked(object sender, EventArgs e)
        {
            if (zxingView != null)
            {
                zxingView.IsAnalyzing = true;
                zxingView.IsScanning = true;
            }
            // The line becomes visible again, but it never stopped moving, because the animation
            // loop ignores visibility.
            zxingAnimatedView.IsVisible = true;

        }

        void OnTurnLightButtonClicked(object sender, EventArgs e)
        {
            if (zxingView != null)
            {
                // Each press flips the torch between on and off.
                zxingView.IsTorchOn = !zxingView.IsTorchOn;
            }
        }
        void OnRegisterButtonClicked(object sender, EventArgs e)
        {
            // Registers whatever BarCode currently holds.
            RegisterDevice();
        }

        void OnLaterRegisterButtonClicked(object sender, EventArgs e)
        {
            // Skips registration and goes to the main page without saving anything.
            App.CurrentApp.ShowMainPage();
        }

        /// <summary>
        /// Runs while the page has a parent: the line moves between top and bottom of the
        /// container, 1500 ms each way, and stops once the page is removed.
        /// </summary>
        void AnimateScanLine()
        {
            if (zxingAnimatedView != null)
            {
                bool toggle = false;
                Device.BeginInvokeOnMainThread(async () =>
                {

                    // Each pass awaits a full 1500 ms move, so Parent is checked only between
                    // moves.
                    while (Parent != null)
                    {
                        toggle = !toggle;
                        await zxingAnimatedView.LayoutTo(new Rectangle(
                            5,
                            toggle ? 0 : scannerContainer.Height - zxingAnimatedView.Height - 6,
                            zxingAnimatedView.Width,
                            zxingAnimatedView.Height), 1500, Easing.Linear);
                    }
                });
            }
        }

        async void RegisterDevice()
        {
            string deviceId = Global.Instance.DeviceId;
            string deviceName = Global.Instance.DeviceName;

            // The indicator is shown before the connection check, so every exit path below has to
            // hide it.
            Global.Instance.ShowHud("");
            // Without a connection it hides the progress indicator and returns early.
            if (!Global.Instance.IsConnectionAvailable())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.HideHud();
                    Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                });
                return;
            }
            // Sends BarCode as it reads at this moment, together with the device id and name taken
            // above.
            RegisterDeviceDTO registerResult = await ApiManager.Instance.RegisterDeviceForCustomerApp(BarCode, deviceId, deviceName);

            Device.BeginInvokeOnMainThread(() =>
            {
                Global.Instance.HideHud();
                if (registerResult != null)
                {
                    // Codes 200, 201 and 406 all count as success when a registration comes back;
                    // if none comes back, the server's message is shown as it is.
                    if (registerResult.responseCode == 200 ||
                        registerResult.responseCode == 201 ||
                        registerResult.responseCode == 406)
                    {
                        if (registerResult.deviceRegister != null)
                        {
                            StorageManager.Instance.SaveRegisterDevice(registerResult.deviceRegister);
                            // Not awaited, so the main page opens without waiting for the token
                            // update to finish.
                            UpdateFirebaseToken();
                            App.CurrentApp.ShowMainPage();
                        }
                        else
                        {
                            Global.Instance.AlertService.DisplayAlert(null, registerResult.responseMsg, "OK");
                        }
                    }
                    else
                    {
                        // Any other code is shown with its message; for example, a 500 response
                        // shows "500 - " followed by the response message.
                        string errorMsg = string.Format("{0} - {1}", registerResult.responseCode, registerResult.responseMsg);
                        Global.Instance.AlertService.DisplayAlert(null, errorMsg, "OK");
                    }
                }
                else
                {
                    // A null result is reported with a fixed message.
                    Global.Instance.AlertService.DisplayAlert(null, "Unknown Error", "OK");
                }
            });
        }

        async void UpdateFirebaseToken()
        {
            // Called after a successful registration with null as its argument; nothing is done
            // with the awaited result.
            await ApiManager.Instance.UpdateFirebaseToken(null);
        }


    }
}

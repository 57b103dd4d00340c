/*
 * Scans a barcode with the camera and, after the user confirms, sends the scanned text to the
 * server to unregister that device. The constructor builds a scanner view and a thin scan line and
 * adds them to scannerContainer; the line slides up and down while the page has a parent. A scan
 * result stops analysis, waits, hides the line and stores the text in BarCode, which enables the
 * register button through RegisterIsEnabled. Rescan restarts analysis, and appearing or
 * disappearing starts or stops the camera. On success the app shows a message and goes to the main
 * page.
 */
using System;
using System.Threading.Tasks;
using App.Classes.Managers;
using App.Classes.DTOs;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;

namespace App.Classes.Screens
{
    public partial class UnregisterDevicePage : ContentPage
    {
        #region Variables
        ZXingScannerView zxingView;
        /// <summary>
        /// The moving scan line, hidden after a result and shown again by Rescan.
        /// </summary>
        BoxView zxingAnimatedView;
        private string _barCode;
        #endregion

        /// <summary>
        /// The setter also raises RegisterIsEnabled, because that property's getter is computed
        /// from BarCode.
        /// </summary>
        public string BarCode
        {
            get { return _barCode; }
            set
            {
                if (_barCode != value)
                {
                    _barCode = value;
                    OnPropertyChanged("BarCode");
                    OnPropertyChanged("RegisterIsEnabled");
                }
            }
        }
        private bool _registerIsEnabled;

        public bool RegisterIsEnabled
        {
            // The value comes only from BarCode, whatever the setter stored, so null, "" or "   "
            // all give false.
            get { return !string.IsNullOrWhiteSpace(BarCode); }
            set
            {
                if (_registerIsEnabled != value)
                {
                    _registerIsEnabled = value;
                    OnPropertyChanged("RegisterIsEnabled");
                }
            }
        }

        #region Constructors

        public UnregisterDevicePage()
        {
            InitializeComponent();
            this.BindingContext = this;

            // Must come after InitializeComponent, because it adds children to scannerContainer,
            // which is declared in the XAML.
            CreateZXingScannerView();
           
        }

        #endregion

        #region Event Handlers

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // start scanning...
            if (zxingView != null)
            {
                // Undoes OnDisappearing, so the camera and analysis run again each time the page
                // is shown.
                this.zxingView.IsAnalyzing = true;
                this.zxingView.IsScanning = true;
            }

        }


        protected override void OnDisappearing()
        {
            if (zxingView != null)
            {
                // Analysis and the camera stop while the page is hidden.
                this.zxingView.IsAnalyzing = false;
                this.zxingView.IsScanning = false;
            }
            base.OnDisappearing();

        }

        #endregion
        /// <summary>
        /// Creates the ZXing scanner view.
        /// </summary>
        public void CreateZXingScannerView()
        {
            // A white box sharing the grid cell with the scanner, behind the camera preview.
            var scannerBackground = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            this.zxingAnimatedView = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 2,
                MinimumHeightRequest = 3,
              
                BackgroundColor = ThemeManager.TextMainColor
            };

            this.zxingView = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true,
                IsAnalyzing = true,
                IsScanning = true,
                IsTorchOn = false,
                
            };

            // subscribe to the OnScanResult event
            zxingView.OnScanResult += (result) =>
            {
                // Moves to the main thread, because this handler changes views and the bound
                // BarCode.
                Device.BeginInvokeOnMainThread(async() =>
                    {
                        Global.Instance.ShowHud("");
                        // Analysis stops first so that further results do not arrive during the
                        // delay; the camera keeps running.
                        this.zxingView.IsAnalyzing = false;

                        // The hud stays up for 1.5 seconds before the result is shown.
                        await Task.Delay(1500);
                        zxingAnimatedView.IsVisible = false;

                        // Raises BarCode and RegisterIsEnabled, which enables the register button.
                        BarCode = result.Text;

                        Global.Instance.HideHud();
                    });
               

            };
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ThemeManager.Transparent,
                Children = { scannerBackground, this.zxingView }
            };

            // The line is a separate child of scannerContainer so that AnimateScanLine can move it
            // with LayoutTo.
            scannerContainer.Children.Add(grid);
            scannerContainer.Children.Add(zxingAnimatedView);

            AnimateScanLine();



        }

        /// <summary>
        /// Handles the 'Click' event for the 'Rescan' button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void OnRescanButtonClicked(object sender, EventArgs e)
        {
            if (this.zxingView != null)
            {
                this.zxingView.IsAnalyzing = true;
                this.zxingView.IsScanning = true;
            }
            // The animation loop keeps running while the line is hidden, so showing it again is
            // enough.
            zxingAnimatedView.IsVisible = true;
        }

        /// <summary>
        /// Handles the 'Click' event for the 'Flash' button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void OnTurnLightButtonClicked(object sender, EventArgs e)
        {
            if (this.zxingView != null)
            {
                this.zxingView.IsTorchOn = !this.zxingView.IsTorchOn;
            }

        }

        private void OnRegisterButtonClicked(object sender, EventArgs e)
        {
            // Whitespace passes this check, although RegisterIsEnabled keeps the button disabled
            // for it.
            if (BarCode != null && BarCode.Length > 0)
            {
                // The callback gets the user's choice, and only a confirmation sends the request.
                App.CurrentApp.ShowOkCancelPrompt(null, ThemeManager.unregister_device_desc, ThemeManager.unregister_device_confirm,ThemeManager.unregister_device_cancel, delegate (bool confirmed) 
                {  
                    if (confirmed)
                    {
                        UnregisterDevice();
                    }

                });
            }
        }

        void AnimateScanLine()
        {
            if (zxingAnimatedView != null)
            {
                // Captured by the loop, so each pass targets the opposite edge from the one
                // before.
                var toggle = false;

                Device.BeginInvokeOnMainThread(async () =>
                    {
                        // Runs while the page has a parent, each LayoutTo awaiting 1500 ms, so it
                        // yields the main thread between moves and stops once the page is removed.
                        while (Parent != null)
                        {
                            toggle = !toggle;


                            // For example, with scannerContainer.Height 300 and a line height of
                            // 2, the first pass moves the line to y=0 and the next to y=292, each
                            // pass taking 1500 ms at linear speed with x fixed at 5.
                            await zxingAnimatedView.LayoutTo(new Rectangle(
                                x: 5,
                                y: (toggle) ? 0 : scannerContainer.Height - zxingAnimatedView.Height - 6,
                                width: zxingAnimatedView.Width,
                                height: zxingAnimatedView.Height),
                                length: 1500, easing: Easing.Linear);

                        }

                    });
            }
           

        }

        private async void UnregisterDevice()
        {
            // The hud is shown before the connection check, so the offline branch must hide it as
            // well.
            Global.Instance.ShowHud("");
            if (!Global.Instance.IsConnectionAvailable())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.HideHud();
                    Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                });
            }
            else
            {
                // The scanned text is sent as the identifier of the device to unregister.
                var unregisterResult = await ApiManager.Instance.UnregisterDevice(BarCode);

                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.HideHud();
                    if (unregisterResult != null)
                    {
                        // A 200 response without deviceUnregister shows the server's message. Any
                        // other code shows "code - message", for example "404 - Not found". A null
                        // result shows "Unknown Error".
                        if (unregisterResult.responseCode == 200)
                        {
                            if (unregisterResult.deviceUnregister != null)
                            {
                                // The success text is shown through ShowError, and the app then
                                // moves to the main page.
                                App.CurrentApp.ShowError(ThemeManager.unregister_device_success,"");
                                App.CurrentApp.ShowMainPage();
                            }
                            else
                            {
                                Global.Instance.AlertService.DisplayAlert(null, unregisterResult.responseMsg, "OK");
                            }
                        }
                        else
                        {
                            string error = string.Format("{0} - {1}", unregisterResult.responseCode, unregisterResult.responseMsg);

                            Global.Instance.AlertService.DisplayAlert(null, error, "OK");
                        }
                    }
                    else
                    {
                        Global.Instance.AlertService.DisplayAlert(null, "Unknown Error", "OK");
                    }

                });
            }

        }
    }
}

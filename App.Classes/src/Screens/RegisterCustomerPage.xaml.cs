/*
 * Lets the user search customers by phone number and register this page's device code against the
 * chosen customer. The page binds to itself. Changing PhoneNumber re-announces SearchIsEnabled, a
 * search fills SearchDataResults and toggles IsNotEmptyResults, and selecting a row enables
 * Register. On the API's 200 reply, registration saves a CustomerInfo locally and then asks the
 * app to rebuild its main page. Being offline, not-found results and API errors are reported
 * through alerts.
 */
using App.Classes.Cells;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Classes.Screens
{
    public partial class RegisterCustomerPage : ContentPage
    {
        /// <summary>
        /// Created on the first non-empty search result, then cleared and refilled by later ones.
        /// </summary>
        public ObservableCollection<SearchCustomerCellViewModel> SearchDataResults { get; set; }
        private String _phoneNumber;
        /// <summary>
        /// Sent with the registration request; it stays null when the page is built without a
        /// device code.
        /// </summary>
        private String _deviceCode;

        private bool _registerIsEnabled;
        private bool _searchIsEnabled;
        private bool _isNotEmptyResults;
        public String DeviceCode
        {
            get
            {
                return _deviceCode;
            }
            set
            {
                if (_deviceCode != value)
                {
                    _deviceCode = value;
                    OnPropertyChanged("DeviceCode");
                }
            }
        }

        public String PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                if (_phoneNumber != value)
                {
                    _phoneNumber = value;
                    OnPropertyChanged("PhoneNumber");
                    // SearchIsEnabled is computed from PhoneNumber, so both are announced
                    // together.
                    OnPropertyChanged("SearchIsEnabled");
                }
            }
        }
      
        /// <summary>
        /// Set to true when a row is selected; nothing on this page sets it back to false.
        /// </summary>
        public bool RegisterIsEnabled
        {
            get
            {
                return _registerIsEnabled;
            }
            set
            {
                if (_registerIsEnabled != value)
                {
                    _registerIsEnabled = value;
                    OnPropertyChanged("RegisterIsEnabled");
                }
            }
        }

        /// <summary>
        /// True only while the last search returned at least one customer; each search resets it to
        /// false before the request.
        /// </summary>
        public bool IsNotEmptyResults
        {
            get
            {
                return _isNotEmptyResults;
            }
            set
            {
                if (_isNotEmptyResults != value)
                {
                    _isNotEmptyResults = value;
                    OnPropertyChanged("IsNotEmptyResults");
                }
            }
        }

        /// <summary>
        /// The getter depends only on PhoneNumber, so null, "" or "   " disables search; the setter
        /// writes a field the getter never reads.
        /// </summary>
        public bool SearchIsEnabled
        {
            get
            {
                return !String.IsNullOrWhiteSpace(PhoneNumber);
            }
            set
            {
                if (_searchIsEnabled != value)
                {
                    _searchIsEnabled = value;
                    OnPropertyChanged("SearchIsEnabled");
                }
            }
        }

        public RegisterCustomerPage()
        {
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor; both constructors end
        /// in Initialize.
        /// </summary>
        public RegisterCustomerPage(String deviceCode = null)
        {
            InitializeComponent();
            Initialize(deviceCode);
        }

        /// <summary>
        /// Shared setup: binds the page to itself, stores the device code and hides the results
        /// list.
        /// </summary>
        private void Initialize(String deviceCode = null)
        {
            BindingContext = this;
            DeviceCode = deviceCode;
            IsNotEmptyResults = false;
        }


        private void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) // Prevent the selection of a null object
                return;

            // Only enables Register; the chosen row is read back from lstListView.SelectedItem
            // when Register is clicked.
            RegisterIsEnabled = true;
        }

        private void OnRegisterButtonClicked(object sender, EventArgs e)
        {
            HandleRegisterClicked();
        }

        private void OnSearchButtonClicked(object sender, EventArgs e)
        {
            HandleSearchClicked();
        }

        private async void HandleSearchClicked()
        {
            if (!Global.Instance.IsConnectionAvailable())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                });
                return;
            }
            // Results are hidden before the request, so a failed search leaves nothing on show.
            IsNotEmptyResults = false;
            Global.Instance.ShowHud("");
            var result = await ApiManager.Instance.SearchCustomer(PhoneNumber);
            Device.BeginInvokeOnMainThread(() =>
            {
                Global.Instance.HideHud();
                if (result != null)
                {
                    // Codes 200, 201 and 406 are treated as carrying search results; any other
                    // code is shown as "code - message", for example a code of 404 with message X
                    // is shown as "404 - X".
                    if (result.responseCode == 200 || result.responseCode == 201 || result.responseCode == 406)
                    {
                        if (result.customerSearchResult != null)
                        {
                            var customers = result.customerSearchResult.customers;
                            // An empty customer list hides the results and returns without an
                            // alert; earlier rows stay in SearchDataResults but remain hidden.
                            if (customers != null && customers.Count > 0)
                            {
                                IsNotEmptyResults = true;
                                // Dropping and restoring the binding context makes the list read
                                // SearchDataResults again, which a newly created collection needs;
                                // the explicit notification follows for the same reason.
                                this.BindingContext = null;
                                if (SearchDataResults == null)
                                {
                                    SearchDataResults = new ObservableCollection<SearchCustomerCellViewModel>();
                                }
                                else
                                {
                                    SearchDataResults.Clear();
                                }
                                foreach (var cus in customers)
                                {
                                    SearchDataResults.Add(new SearchCustomerCellViewModel(cus));
                                }
                                this.BindingContext = this;
                                OnPropertyChanged("SearchDataResults");
                            }
                            else
                            {
                                IsNotEmptyResults = false;
                                return;
                            }
                        }
                        else
                        {
                            // A reply without a search result object is reported as not found, the
                            // same message shown when there is no reply at all.
                            String msg = ThemeManager.Not_Found;
                            Global.Instance.AlertService.DisplayAlert(null, msg, "OK");
                        }
                    }
                    else
                    {
                        String msg = String.Format("{0} - {1}", result.responseCode, result.responseMsg);
                        Global.Instance.AlertService.DisplayAlert(null, msg, "OK");
                    }
                }
                else
                {
                    String msg = ThemeManager.Not_Found;
                    Global.Instance.AlertService.DisplayAlert(null, msg, "OK");
                }
            });
        }

        private async void HandleRegisterClicked()
        {
            // Without a selected row the click does nothing and shows no message.
            if (lstListView.SelectedItem == null)
            {
                return;
            }
            var selectedCustomer = ((SearchCustomerCellViewModel)lstListView.SelectedItem).Customer;
            if (!Global.Instance.IsConnectionAvailable())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                });
                return;
            }
            Global.Instance.ShowHud("");
            // Sends the device code together with the selected customer's code and phone number.
            var result = await ApiManager.Instance.RegisterDeviceForEmployeeApp(DeviceCode, selectedCustomer.code, selectedCustomer.phoneNumber());
            // The async lambda runs on the main thread so the local insert can be awaited before
            // the main page is refreshed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.HideHud();
                });
                if (result != null)
                {
                    // Only code 200 counts as success; the saved CustomerInfo pairs the customer
                    // with this page's DeviceCode.
                    if (result.responseCode == 200)
                    {
                        CustomerInfo customerInfo = new CustomerInfo(selectedCustomer, DeviceCode);

                        await DataManager.Instance.InsertCustomerAsync(customerInfo);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Runs only after the customer has been stored locally.
                            App.CurrentApp.RefreshMainPage();
                        });
                    }
                    else
                    {
                        // The API message is read before the nested dispatch and then shown as
                        // "code - message".
                        String apiMessage = result.responseMsg;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            String msg = String.Format("{0} - {1}", result.responseCode, apiMessage);
                            Global.Instance.AlertService.DisplayAlert(null, msg, "OK");
                        });
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        String msg = ThemeManager.Not_Found;
                        Global.Instance.AlertService.DisplayAlert(null, msg, "OK");
                    });
                }
            });
        }
    }
}

/*
 * Shows the active user's customers, fetched from the API and wrapped as cell view models in
 * DataSource, which the page exposes by binding to itself. A search bar narrows the list by
 * address or phone number, and tapping a customer opens a MainPage for it. The page subscribes to
 * that MainPage's save event, so a save there triggers a silent reload here. The toolbar Refresh
 * button and the constructor run the same load with the progress indicator and offline alert
 * shown. The title and store address come from the active user, with ThemeManager values used when
 * those are null.
 */
using App.Classes.Cells;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App.Classes.Screens
{
    public partial class CustomerManagerPage : ContentPage
    {
        /// <summary>
        /// Raw customers from the last successful load; addListCustomerToListView turns them into
        /// DataSource rows.
        /// </summary>
        private List<Customer> _customerList;
        /// <summary>
        /// Set to true once any online load returns, whatever the response code, and announced
        /// through OnPropertyChanged so bindings can react.
        /// </summary>
        public bool IsLoadedData { get; set; }
        /// <summary>
        /// Created on the first successful load and then cleared and refilled, so later loads keep
        /// the same instance; it is also the unfiltered list restored when the search text is
        /// emptied.
        /// </summary>
        public ObservableCollection<CustomerCellViewModel> DataSource { get; set; }
         public CustomerManagerPage()
        {
            InitializeComponent();
            // Binding to itself lets the XAML reach DataSource, IsLoadedData and StoreAddress.
            BindingContext = this;
            var userActive = StorageManager.Instance.ActivedUser();

            // The fallback applies only when the value is null, not when it is an empty string.
            Title = userActive.storeName ?? ThemeManager.fake_name_store;
            StoreAddress = userActive.storeAddress ?? ThemeManager.fake_address_store;

            // Add refresh button
            ToolbarItems.Add(new ToolbarItem("Refresh", ThemeManager.Ic_Cached, () =>
            {
                     // A user-requested reload, so the progress indicator and the offline alert
                     // are both shown.
                     InitDataAsync();
               

            }));
         
            // The load is not awaited, so the constructor returns while the request is still
            // running.
            InitDataAsync();
        }

      

        /// <summary>
        /// Address matching ignores case, so typing "MAIN" matches "12 main st", while phone
        /// matching is a case-sensitive substring test; the result is a LINQ query over DataSource
        /// rather than the collection itself.
        /// </summary>
        void SearchBarCustomer_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(e.NewTextValue))
            {
                CustomerListview.ItemsSource = DataSource;
                return;
            }

            // Before the first successful load DataSource is null and the list is left unchanged.
            if (DataSource != null)
            {
                CustomerListview.ItemsSource = DataSource.Where(i => i.Address.ToLower().Contains(e.NewTextValue.ToLower()) || i.PhoneNumber.Contains(e.NewTextValue));
            }
        }

        private void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null) // Prevent the selection of a null object
                return;
            var customerInfo = ((CustomerCellViewModel)e.SelectedItem).Info;
            MainPage mainContentPage = new MainPage(customerInfo);
            mainContentPage.OnSavedGasInfo += OnGasInfoSavedHandler;
            Navigation.PushAsync(mainContentPage);
            // Clearing the selection raises this handler again with null, which the guard above
            // ignores, and lets the same row be tapped again.
            CustomerListview.SelectedItem = null;

        }

        void OnGasInfoSavedHandler(DisplayGasInfo displayGasInfo)
        {
           
            // Only a non-null save triggers a reload, and it runs in background mode with no
            // progress indicator or alert.
            Device.BeginInvokeOnMainThread(() => 
            {
                if (displayGasInfo != null)
                {
                    InitDataAsync(true);
                }
            });
        }
       /// <summary>
       /// runInBackground suppresses the progress indicator and the offline alert, for reloads the
       /// user did not request.
       /// </summary>
       public async void InitDataAsync( bool runInBackground = false)
       {
            var userActive = StorageManager.Instance.ActivedUser();

            // When offline the list is left as it is; the alert appears only for loads the user
            // requested.
            if (!Global.Instance.IsConnectionAvailable())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!runInBackground)
                    {
                        Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                    }
                });
                return;
            }

            // A token and a user code are both needed; if either is missing, nothing is requested.
            if (userActive != null && userActive.activeToken != null && userActive.userCode != null)
            {
                if (!runInBackground)
                {
                    Global.Instance.ShowHud("");
                }
                var result = await ApiManager.Instance.GetListCustomer(userActive.activeToken, userActive.userCode);
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!runInBackground)
                    {
                        Global.Instance.HideHud();
                    }
                    IsLoadedData = true;
                    OnPropertyChanged("IsLoadedData");
                    // Only code 200 replaces the rows; any other result keeps the previous list.
                    if (result != null && result.responseCode == 200)
                    {
                        // Dropping and restoring the binding context makes bindings read
                        // DataSource again, which matters when it has just been created because
                        // the property raises no change notification.
                        BindingContext = null;
                        if (DataSource == null)
                        {
                            DataSource = new ObservableCollection<CustomerCellViewModel>();
                        }
                        else
                        {
                            DataSource.Clear();
                        }
                        _customerList = result.CustomerListResult.Customer;
                        addListCustomerToListView();

                        BindingContext = this;
                    }
                });

            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    
                });
            }
       }

     

        /// <summary>
        /// Expects DataSource to be non-null; InitDataAsync creates it first. Each row pairs a
        /// customer with its own deviceId.
        /// </summary>
        private void addListCustomerToListView()
        {
            if (_customerList != null)
            {
                foreach (var cus in _customerList)
                {
                    DataSource.Add(new CustomerCellViewModel(new CustomerInfo(cus, cus.deviceId)));
                }
            }
        }

        /// <summary>
        /// Reorders in place with Move, so the same collection instance is kept. For [C,A,B]: i=0
        /// moves A from 1 to 0, giving [A,C,B]; i=1 moves B from 2 to 1, giving [A,B,C]; i=2 leaves
        /// C where it is.
        /// </summary>
        public void SortCollection<T>(ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var sortableList = new List<T>(collection);
            sortableList.Sort(comparison);

            for (int i = 0; i < sortableList.Count; i++)
            {
                collection.Move(collection.IndexOf(sortableList[i]), i);
            }
        }

        private String _storeAddress;
        public String StoreAddress
        {
            get
            {
                return _storeAddress;
            }
            set
            {
                // Notifies only on an actual change.
                if (_storeAddress != value)
                {
                    _storeAddress = value;
                    OnPropertyChanged("StoreAddress");
                }
            }
        }
    }
}

/*
 * Lists the stored customers in a searchable list and opens a customer's MainPage when a row is
 * tapped. The constructor starts an asynchronous load that fills DataSource after the constructor
 * returns. The search handler swaps the list's ItemsSource between the full collection and a
 * filtered view of it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Classes.Cells;
using App.Classes.Managers;
using App.Classes.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// ReSharper disable once CheckNamespace
namespace App.Classes.Screens
{
    public partial class ScannedCustomerPage : ContentPage
    {
        public ObservableCollection<ScannedCustomerCellViewModel> DataSource { get; set; }

        public ScannedCustomerPage()
        {
            InitializeComponent();

            BindingContext = this;

            Title = ThemeManager.menu_1;

            InitDataAsync();
        }

        /// <summary>
        /// Whitespace or empty text restores the full list. Otherwise it filters by address
        /// (case-insensitive) or phone number (case-sensitive substring); for example, "09" keeps
        /// every customer whose phone contains 09.
        /// </summary>
        void SearchBarCustomer_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                CustomerListview.ItemsSource = DataSource;
                return;
            }

            if (DataSource != null)
            {
                CustomerListview.ItemsSource = DataSource.Where(i =>
                        i.Address.ToLower().Contains(e.NewTextValue.ToLower()) ||
                        i.PhoneNumber.Contains(e.NewTextValue));
            }
        }

        void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            CustomerInfo customerInfo = ((ScannedCustomerCellViewModel)(e.SelectedItem)).Model;

            Navigation.PushAsync(new MainPage(customerInfo));

            // Clearing the selection raises this handler again with null, which the guard at the
            // top ignores; it also lets the same row be tapped again.
            CustomerListview.SelectedItem = null; // de-select the row
        }

        async void InitDataAsync()
        {
            DataSource = new ObservableCollection<ScannedCustomerCellViewModel>();

            List<CustomerInfo> customerInfoList = await DataManager.Instance.GetCustomerInfoListAsync();
            if (customerInfoList != null)
            {
                foreach (CustomerInfo customerInfo in customerInfoList)
                {
                    DataSource.Add(new ScannedCustomerCellViewModel(customerInfo));
                }
            }

            this.OnPropertyChanged("DataSource");
        }
    }
}

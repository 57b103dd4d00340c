/*
 * Loads the customer's purchase history once, when the page is built, and shows it as a list with
 * a header row followed by one row per history entry. Loading reads the stored registered device,
 * checks for a connection, shows a progress hud and requests the history by customer code. It then
 * switches to the main thread to hide the hud, set IsLoadedData and rebuild DataSource. The page
 * is its own binding context, and that context is briefly cleared while DataSource is refilled.
 */
using System;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using App.Classes.Cells;
using App.Classes.Managers;
using App.Classes.DTOs;

namespace App.Classes.Screens
{
    public partial class PurchaseHistoryCusPage : ContentPage
    {
        /// <summary>
        /// Becomes true once a request has returned, whatever the response code, and stays false if
        /// loading stops earlier. The auto-property raises no change itself, so InitDataAsync
        /// raises it by hand.
        /// </summary>
        public bool IsLoadedData { get; set; }
        #region Observable Source
      
        public ObservableCollection<PurchaseHistoryBaseViewModel> DataSource { get; set; }

        #endregion

        #region Constructors

        public PurchaseHistoryCusPage()
        {
            InitializeComponent();

            this.BindingContext = this;

           
            // Not awaited, so the constructor returns before any data arrives and the list starts
            // empty.
            InitDataAsync();
        }

        #endregion

        #region Events

        void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null below raises this handler again with a null item, and
            // this return ends that second pass.
            if (e.SelectedItem == null)
                return; 

            listview.SelectedItem = null; 

        }
        #endregion

        #region Methods
        public async void InitDataAsync()
        {
            RegisterDevice registeredDevice = StorageManager.Instance.RegisterDevice();
            if (registeredDevice != null)
            {
                // A missing device or an empty deviceId ends loading with no alert, and
                // IsLoadedData stays false.
                if(!string.IsNullOrEmpty(registeredDevice.deviceId))
                {
                    if(!Global.Instance.IsConnectionAvailable())
                    {
                        Device.BeginInvokeOnMainThread(() => 
                        {
                            Global.Instance.AlertService.DisplayAlert(null, ThemeManager.Error_No_Connection, "OK");
                        });
                    }else
                    {
                        Global.Instance.ShowHud("");

                        // The request is keyed by customerCode, although the check above was on
                        // deviceId.
                        CustomerHistoryDTO result = await ApiManager.Instance.GetListPurchaseHistory(registeredDevice.customerCode);

                        Device.BeginInvokeOnMainThread(delegate 
                        {
                            Global.Instance.HideHud();
                            IsLoadedData = true;

                            OnPropertyChanged("IsLoadedData");
                            if (result != null && result.responseCode == 200)
                            {
                                // DataSource raises no change notification when it is first
                                // created, so clearing the context and restoring it at the end
                                // makes the bindings read it again.
                                BindingContext = null;
                                if (DataSource == null)
                                    DataSource = new ObservableCollection<PurchaseHistoryBaseViewModel>();
                                else
                                {
                                    DataSource.Clear();
                                }
                                if (result.customerHistorySyncDTO !=null)
                                {
                                    // Rows are added only when the sync DTO is present, so a 200
                                    // response with a null DTO leaves an empty list.
                                    DataSource.Add(new PurchaseHistoryHeaderCellViewModel());
                                    foreach (var item in result.customerHistorySyncDTO.customerHistory)
                                    {
                                        DataSource.Add(new PurchaseHistoryDataCellViewModel(item));
                                    }
                                }
                                BindingContext = this;
                            }

                        });
                    }
                   
                }
            }
            
        }
        #endregion
    }

}

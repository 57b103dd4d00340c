/*
 * Shows a customer's gas device settings: the gas, cylinder and regulator weights, links to usage,
 * map and device pages, and unregistering. Initialize fills the three entries from DisplayGasInfo
 * and seeds GasInfoUpdate with all of its current values. Each admin edit then changes one field
 * of that object and UpdateGasInfo sends the whole object. After a 200 response the page reloads
 * DisplayGasInfo and raises OnSavedGasInfo with it. Unregistering goes through the server in admin
 * builds, while other builds clear local storage and return to registration.
 */
using System;
using System.Net.Http;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

using System.Globalization;
using ZXing;
using ZXing.Net.Mobile.Forms;
using ZXing.Common;

namespace App.Classes.Screens
{
	public partial class CustomerSettingsPage : ContentPage
	{
		/// <summary>
		/// Backing field for AppVersion; the setter raises a change notification only when the
		/// value actually differs.
		/// </summary>
		string appVersion;
		/// <summary>
		/// Raised on the main thread after a successful update, carrying the freshly reloaded gas
		/// info rather than the edited request.
		/// </summary>
		public event HandlerInterface.DisplayGasInfoSavedHandler OnSavedGasInfo;

		public string AppVersion
		{
			get { return appVersion; }
			set { if (appVersion != value) { appVersion = value; OnPropertyChanged ("AppVersion"); } }
		}

		public CustomerInfo CustomerInfo {
			get; set;
		}

		public DisplayGasInfo DisplayGasInfo {
			get; set;
		}

		/// <summary>
		/// Request body for UpdateGasInfo, created only when gas info is passed in; because it
		/// holds every current value, an edit of one weight still sends the others unchanged.
		/// </summary>
		public GasInfoUpdate GasInfoUpdate {
			get; set;
		}

		public CustomerSettingsPage ()
		{
			this.InitializeComponent ();
			this.Initialize ();
		}

		public CustomerSettingsPage(CustomerInfo customer = null, DisplayGasInfo displayGasInfo = null)
		{
			this.InitializeComponent ();
			this.Initialize (customer, displayGasInfo);
		}

		private void Initialize(CustomerInfo customer = null, DisplayGasInfo displayGasInfo = null){
			// Binding to the page itself lets the markup read AppVersion and the other public
			// properties.
			this.BindingContext = this;
			this.CustomerInfo = customer;
			this.DisplayGasInfo = displayGasInfo;
			if (this.DisplayGasInfo != null) {
				// Entries take the formatted strings from the model, while GasInfoUpdate below
				// takes the numeric values.
				this.Entry1.Text = this.DisplayGasInfo.GasWeightString();
				this.Entry2.Text = this.DisplayGasInfo.GasBottleWeightString();
				this.Entry3.Text = this.DisplayGasInfo.GasRegulatorWeightString();
				this.GasInfoUpdate = new GasInfoUpdate ();
				this.GasInfoUpdate.CustomerCode = this.DisplayGasInfo.CustomerCode();
				this.GasInfoUpdate.DeviceId = this.DisplayGasInfo.DeviceId();
				this.GasInfoUpdate.GasWeight = this.DisplayGasInfo.GasWeight();
				this.GasInfoUpdate.GasBottleWeight = this.DisplayGasInfo.GasBottleWeight();
				this.GasInfoUpdate.RegulatorWeight = this.DisplayGasInfo.GasRegulatorWeight();
			} else {
				// Without device data each entry shows a placeholder and GasInfoUpdate stays
				// unset.
				this.Entry1.Text = "--";
				this.Entry2.Text = "--";
				this.Entry3.Text = "--";
			}

			this.AppVersion = Global.Instance.AppVersion;
			this.SetupClickHandlers ();
		}

		void SetupClickHandlers(){
			// The lambdas read CustomerInfo and DisplayGasInfo when tapped, so a DisplayGasInfo
			// replaced by a later update is what the device page receives.
			this.Btn1.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = new Command(() => {
						this.Navigation.PushAsync(new DeviceUsageInfoPage());
					}),            
				});
			this.Btn2.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = new Command(() => {
						this.Navigation.PushAsync(new DeviceMapPage(this.CustomerInfo));
					}),            
				});
			this.Btn3.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = new Command(() => {
						this.Navigation.PushAsync(new DeviceInfoPage(this.DisplayGasInfo));
					}),            
				});

			// Admin builds make the cylinder and regulator rows tappable with an arrow, each
			// opening a numeric prompt; the gas weight row stays fixed. Other builds leave all
			// three rows read-only without arrows.
			if (Global.Instance.IsAdminApplication()) {
				this.Entry1.IsEnabled = false;
				this.Entry2.IsEnabled = true;
				this.Entry3.IsEnabled = true;

				this.Arrow1.IsVisible = false;
				this.Arrow2.IsVisible = true;
				this.Arrow3.IsVisible = true;

				this.Container1.GestureRecognizers.Add(new TapGestureRecognizer
					{
						Command = new Command(() => {
						}),            
					});
				this.Container2.GestureRecognizers.Add(new TapGestureRecognizer
					{
						Command = new Command(() => {
							this.ShowPopUpChoseGasBottleWeight();
						}),            
					});
				this.Container3.GestureRecognizers.Add(new TapGestureRecognizer
					{
						Command = new Command(() => {
							this.ShowPopUpChoseGasRegulatorWeight();
						}),            
					});
			}else{
				this.Entry1.IsEnabled = false;
				this.Entry2.IsEnabled = false;
				this.Entry3.IsEnabled = false;

				this.Arrow1.IsVisible = false;
				this.Arrow2.IsVisible = false;
				this.Arrow3.IsVisible = false;
			}
		}

		/// <summary>
		/// The entry changes only when the returned text equals one of the four labels, so Cancel
		/// or dismissing leaves it as it was.
		/// </summary>
		async void ShowPopUpChoseGasType(){
			string[] items = { "12 Kg", "30 Kg","45 Kg", "50 Kg" };
			var action = await this.DisplayActionSheet("Chọn loại bình gas", "Cancel", null, items);
			if (action != null) {
				for (int i = 0; i < items.Length; i++) {
					if (action.Equals (items[i])) {
						this.Entry1.Text = items[i];
					}
				}
			}
		}
		/// <summary>
		/// Edits the cylinder weight and sends it at once. Input is parsed with the invariant
		/// culture after a decimal comma becomes a point, so "14.5" and "14,5" give 14.5 whatever
		/// the device locale.
		/// </summary>
		async void ShowPopUpChoseGasBottleWeight(){
			var result = await Global.Instance.AlertService.DisplayTextInputAlert(ThemeManager.result_title_2.Replace(":",""),"");
			if (!string.IsNullOrEmpty (result)) {
				try {
					// The entry and request change only when a connection is available; a parse
					// failure is caught before either changes.
					if (Global.Instance.IsConnectionAvailable ()) {
						float value = float.Parse (result.Replace (',', '.'), CultureInfo.InvariantCulture.NumberFormat);
						this.GasInfoUpdate.GasBottleWeight = value;
						// Shows the parsed number followed by " kg", then sends the whole request.
						this.Entry2.Text = value + " kg";
						this.UpdateGasInfo ();
					}
				} catch {	}
			}
		}

		/// <summary>
		/// Same flow as the cylinder-weight prompt, but it writes RegulatorWeight and Entry3.
		/// </summary>
		async void ShowPopUpChoseGasRegulatorWeight(){
			var result = await Global.Instance.AlertService.DisplayTextInputAlert(ThemeManager.result_title_3.Replace(":",""),"");
			if (!string.IsNullOrEmpty (result)) {
				try {
					if (Global.Instance.IsConnectionAvailable ()) {
						float value = float.Parse (result.Replace (',', '.'), CultureInfo.InvariantCulture.NumberFormat);
						this.GasInfoUpdate.RegulatorWeight = value;
						this.Entry3.Text = value + " kg";
						this.UpdateGasInfo ();
					}
				} catch {	}
			}
		}

		/// <summary>
		/// After confirmation, admin builds unregister on the server by the shown device id; other
		/// builds clear the stored registration and open the registration page without a server
		/// call.
		/// </summary>
		void OnDeleteButtonClicked(object sender, EventArgs e){
			App.CurrentApp.ShowOkCancelPrompt (null, ThemeManager.unregister_device_desc, ThemeManager.unregister_device_confirm, ThemeManager.unregister_device_cancel, (bool confirmed) => {
				if (confirmed) {
					if (Global.Instance.IsAdminApplication ()) {
						this.UnregisterDevice (this.DisplayGasInfo?.DeviceId ());
					} else {
						StorageManager.Instance.UnregisterDevice ();
						App.CurrentApp.ShowRegisterCusDevicePage ();
					}
				}
			});
		}

		async void UpdateGasInfo(){

			// Checked before the hud is shown, so an offline call only alerts and leaves no hud to
			// hide.
			if (!Global.Instance.IsConnectionAvailable ()) {
				Device.BeginInvokeOnMainThread (() => {
					Global.Instance.AlertService.DisplayAlert (null, ThemeManager.Error_No_Connection, "OK");
				});
				return;
			}
			Global.Instance.ShowHud ("");
			// The update and the reload run one after the other, and the reload uses the codes
			// from the DisplayGasInfo held before this update.
			var updateDTO = await ApiManager.Instance.UpdateGasInfo (this.GasInfoUpdate);
			var displayGasInfo = await DisplayGasInfo.LoadData (this.DisplayGasInfo?.CustomerCode (), this.DisplayGasInfo?.DeviceId ());
			// All UI work runs on the main thread, and the hud is hidden before any result is
			// inspected; a null update result shows nothing.
			Device.BeginInvokeOnMainThread (() => {
				Global.Instance.HideHud ();
				if (updateDTO != null) {
					// Only a 200 with a reloaded record replaces DisplayGasInfo and notifies
					// listeners; other codes show "code - message", e.g. 500 with "Server error"
					// becomes "500 - Server error".
					if (updateDTO.responseCode == 200) {
						if (displayGasInfo != null) {
							this.DisplayGasInfo = displayGasInfo;
							this.OnSavedGasInfo?.Invoke(this.DisplayGasInfo);
						}
					} else {
						string error = string.Format ("{0} - {1}", updateDTO.responseCode, updateDTO.responseMsg);
						Global.Instance.AlertService.DisplayAlert (null, error, "OK");
					}
				}
			});
		}

		async void UnregisterDevice(string deviceId){

			// A missing id, such as when the page was opened without gas info, returns before any
			// alert or hud.
			if (string.IsNullOrEmpty (deviceId)) {
				return;
			}

			if (!Global.Instance.IsConnectionAvailable ()) {
				Device.BeginInvokeOnMainThread (() => {
					Global.Instance.AlertService.DisplayAlert (null, ThemeManager.Error_No_Connection, "OK");
				});
				return;
			}
			Global.Instance.ShowHud ("");
			var unregisterResult = await ApiManager.Instance.UnregisterDevice (deviceId);
			// Success needs both a 200 code and a deviceUnregister payload; a 200 without it shows
			// the server's message, other codes show "code - message", and a null result shows a
			// generic error.
			Device.BeginInvokeOnMainThread (() => {
				Global.Instance.HideHud ();
				if (unregisterResult != null) {
					if (unregisterResult.responseCode == 200) {
						if (unregisterResult.deviceUnregister != null) {
							App.CurrentApp.ShowError (ThemeManager.unregister_device_success,"");
							App.CurrentApp.ShowMainPage ();
						}else{
							Global.Instance.AlertService.DisplayAlert (null, unregisterResult.responseMsg, "OK");
						}
					} else {
						string error = string.Format ("{0} - {1}", unregisterResult.responseCode, unregisterResult.responseMsg);
						Global.Instance.AlertService.DisplayAlert (null, error, "OK");
					}
				} else {
					Global.Instance.AlertService.DisplayAlert (null, "Unknown Error", "OK");
				}
			});
		}
	}
}

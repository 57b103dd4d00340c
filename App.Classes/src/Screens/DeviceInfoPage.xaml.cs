/*
 * Shows a device's product label and a QR code of its device id, and offers unregistering.
 * Initialize adds the QR view only when gas info with an id is given, then always fills the
 * labels. Unregistering follows the same admin and customer split and server flow as the customer
 * settings page.
 */
using System;
using System.Net.Http;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

using ZXing;
using ZXing.Net.Mobile.Forms;
using ZXing.Common;

namespace App.Classes.Screens
{
	public partial class DeviceInfoPage : ContentPage
	{
		public DisplayGasInfo DisplayGasInfo {
			get; set;
		}

		public DeviceInfoPage()
		{
			this.InitializeComponent ();
			this.Initialize ();
		}

		public DeviceInfoPage(DisplayGasInfo displayGasInfo = null)
		{
			this.InitializeComponent ();
			this.Initialize (displayGasInfo);
		}

		private void Initialize(DisplayGasInfo displayGasInfo = null){

			this.DisplayGasInfo = displayGasInfo;

			// Without an id no QR view is added, and the id-based labels show only their fixed
			// prefixes because concatenating a null string adds nothing.
			if(this.DisplayGasInfo != null && this.DisplayGasInfo.DeviceId() != null){
				var qrCodeImage = GenerateQR(this.DisplayGasInfo.DeviceId ());
				this.QrLayout.Children.Add (qrCodeImage);	
			}

			this.BindingData ();
		}
			
		/// <summary>
		/// Builds a QR view for the given text at 300 by 300, set both in the encoding options and
		/// in the view's size request.
		/// </summary>
		private ZXingBarcodeImageView GenerateQR(string codeValue)
		{
			var barcode = new ZXingBarcodeImageView { BarcodeFormat = ZXing.BarcodeFormat.QR_CODE };

			barcode.BarcodeOptions = new ZXing.QrCode.QrCodeEncodingOptions
				{
					Height = 300,
					Width = 300
				};
			barcode.BarcodeValue = codeValue;

			barcode.VerticalOptions = LayoutOptions.Start;
			barcode.HorizontalOptions = LayoutOptions.CenterAndExpand;
			barcode.WidthRequest = 300;
			barcode.HeightRequest = 300;
			return barcode;
		}

		/// <summary>
		/// Only the model and serial labels depend on the device id; the others are fixed text.
		/// </summary>
		private void BindingData(){
			this.Lbl1.Text = "MODEL: " + this.DisplayGasInfo?.DeviceId ();
			this.Lbl2.Text = "INPUT: 5V - 1.8A";
			this.Lbl3.Text = "Design by GDX";
			this.Lbl4.Text = "Made in Vietnam";
			this.Lbl5.Text = "SIZE: 31 x 31 x 2 (cm)";
			this.Lbl6.Text = "WEIGHT: 1.2(kg)";
			this.Lbl7.Text = "S/N: XGW-971-" + this.DisplayGasInfo?.DeviceId ();
			this.Lbl8.Text = "www.gasdevice.example";
		}

		/// <summary>
		/// Admin builds unregister on the server by this device's id; other builds clear the stored
		/// registration and open the registration page.
		/// </summary>
		void OnDeleteButtonClicked(object sender, EventArgs e){
			App.CurrentApp.ShowOkCancelPrompt (null, ThemeManager.unregister_device_desc, ThemeManager.unregister_device_confirm, ThemeManager.unregister_device_cancel, (bool confirmed) => {
				if (confirmed) {
					if(Global.Instance.IsAdminApplication()){
						this.UnregisterDevice (this.DisplayGasInfo?.DeviceId ());
					}else{
						StorageManager.Instance.UnregisterDevice ();
						App.CurrentApp.ShowRegisterCusDevicePage ();
					}
				}
			});
		}

		async void UnregisterDevice(string deviceId){

			// A missing id returns silently, before the connection check.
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
			// The hud is hidden first on the main thread; a 200 with a deviceUnregister payload
			// shows success and opens the main page, a 200 without it shows the server message,
			// and other codes or a null result show an error alert.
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

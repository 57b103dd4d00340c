/*
 * Shows one customer's address as a single selected pin on the map view. The constructor starts
 * UpdateLocation, which shows a HUD while LocationManager looks up the address. It then hides the
 * HUD on the main thread, places the pin and centres the map on it. If the lookup returns null,
 * fixed fallback coordinates are used so a pin still appears. With no customer or an empty
 * address, nothing is placed on the map.
 */
using System;
using App.Classes.DTOs;
using App.Classes.Managers;
using App.Classes.Model;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace App.Classes.Screens
{
    public partial class DeviceMapPage : ContentPage
    {
        public DeviceMapPage()
        {
            InitializeComponent();
            Initialize();
        }
        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, so this one runs only
        /// when an argument is passed, and that argument may itself be null.
        /// </summary>
        public DeviceMapPage(CustomerInfo customerInfo=null)
        {
            InitializeComponent();
            Initialize(customerInfo);
        }
        void Initialize(CustomerInfo customerInfo=null)
        {
            // get Location
            UpdateLocation(customerInfo);
        }


        /// <summary>
        /// Being async void, this method lets the constructor return before the lookup finishes, so
        /// the page is shown before the pin appears.
        /// </summary>
        async void UpdateLocation(CustomerInfo customerInfo)
        {
            if (customerInfo != null && !string.IsNullOrEmpty(customerInfo.address))
            {
                Global.Instance.ShowHud("");
                var result = await  LocationManager.Instance.GetPlaceInfo(customerInfo.address);
                // The HUD, pin and map settings are all changed on the main thread, whatever
                // thread the await resumed on.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Global.Instance.HideHud();
                    // Position
                    
                    double latitude = 0;
                    double longitude = 0;
                    if (result != null)
                    {
                        latitude = result.Latitude;
                        longitude = result.Longitude;
                    }
                    else
                    {
                        // Fallback used when the lookup finds no place, so the label and address
                        // are still pinned somewhere visible.
                        latitude = 21.027266;
                        longitude = 105.855453;
                    }
                    var position = new Position(latitude, longitude);
                    
                    // Pin Map
                    Pin pin = new Pin
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = customerInfo.name,
                        Address = customerInfo.address
                    };
                    mapView.Pins.Add(pin);
                    // Selecting the pin makes the map treat it as the active pin without a tap.
                    mapView.SelectedPin = pin;
                    
                   
                    // Configurations.
                    mapView.UiSettings.CompassEnabled = true;
                    mapView.UiSettings.MyLocationButtonEnabled = false;
                    mapView.UiSettings.ZoomControlsEnabled = true;
                    mapView.MyLocationEnabled = false;
                    // The map centres on the pin with a 500 metre radius, and passing false moves
                    // it without animation.
                    mapView.MoveToRegion(MapSpan.FromCenterAndRadius(
                        pin.Position,
                        Distance.FromMeters( 500)), false);

                });

            }
        }
      
        //  Handle on Events

        void OnPinClicked(object sender, EventArgs e)
        {
        }

    }
}

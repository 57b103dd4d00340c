/*
 * Shows stores on a map around a chosen location and lets the user search for an address to
 * re-centre on. On first appearance FindNearUserLocation picks a point: the geocoded customer
 * address from the registered device, otherwise the device's current position, otherwise (0, 0)
 * with the user's location hidden. FindNearLocation then asks the API for stores near that point
 * and, on the main thread, redraws a 2 km circle and one pin per store. Search bar text of five or
 * more non-blank characters fetches place suggestions, and picking one repeats the store search
 * there. Tapping a pin fills the bottom view and stores the phone number the call button dials.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using System.Collections.ObjectModel;
using App.Classes.DTOs;
using App.Classes.Cells;
using System.Threading.Tasks;
using App.Classes.Managers;

namespace App.Classes.Screens
{
    public partial class StoreListMapPage : ContentPage
    {
        /// <summary>
        /// Lets the automatic location search run only on the first OnAppearing, not each time the
        /// page reappears after navigation.
        /// </summary>
        public bool HasLoaded
        {
            get; set;
        }
        /// <summary>
        /// Items for the address suggestion list; the page is its own BindingContext, so bindings
        /// reach this collection through it.
        /// </summary>
        public ObservableCollection<AddressCellViewModel> DataSource
        {
            get;
            set;
        }
        /// <summary>
        /// Digits-only phone number of the last store shown in the bottom view; it is null until a
        /// pin has been tapped.
        /// </summary>
        public string StorePhoneNumber
        {
            get;set;
        }
        public StoreListMapPage()
        {
            InitializeComponent();
            this.BindingContext = this;
			// The toolbar item opens the choice between the nearest-stores and all-stores zoom.
			ToolbarItems.Add(new ToolbarItem("List", ThemeManager.Ic_List, () => {
                ShowPopUpChooseSearchRange();
            }, ToolbarItemOrder.Default, 0));

            mapView.UiSettings.CompassEnabled = true;
            mapView.UiSettings.MyLocationButtonEnabled = false;
            mapView.UiSettings.ZoomControlsEnabled = true;
            mapView.MyLocationEnabled = false;

            // Tapping anywhere on the map hides both the suggestions and the bottom view.
            mapView.MapClicked += (sender, e) =>
            {
                UpdateSuggestionAndShow(false);
            };

            // Starts with suggestions and the bottom view hidden.
            UpdateSuggestionAndShow(false);
            SearchBar.TextChanged += SearchBar_TextChanged;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!HasLoaded)
            {
                HasLoaded = true;
                FindNearUserLocation();
            }
        }
        /// <summary>
        /// The all flag does not change which stores are requested; it is passed through only to
        /// pick the final zoom radius.
        /// </summary>
        async void FindNearUserLocation(bool all = false)
        {
            // The progress indicator stays up through the delay and both lookups and is hidden
            // inside FindNearLocation's main-thread block.
            Global.Instance.ShowHud("");
            await Task.Delay(2000);
            double latitude = 0; double longitude = 0;
            bool userLocationEnabled = false;
            bool hasDeviceLocation = false;
            // The geocoded customer address takes priority; the device position is consulted only
            // when that address is missing or cannot be resolved.
            var registeredDevice = StorageManager.Instance.RegisterDevice();
            if (registeredDevice != null)
            {
                if (registeredDevice.customer != null)
                {
                    if (!string.IsNullOrEmpty(registeredDevice.customer.address))
                    {
                        LocationDTO location = await LocationManager.Instance.GetPlaceInfo(registeredDevice.customer.address);
                        if (location != null)
                        {
                            latitude = location.Latitude; longitude = location.Longitude; userLocationEnabled = true;
                            hasDeviceLocation = true;
                        }
                    }    
                }
            }
            if (!hasDeviceLocation)
            {
                var currentPosition = await LocationManager.Instance.GetCurrentPosition();
                if (currentPosition != null)
                {
                    latitude = currentPosition.Latitude; longitude = currentPosition.Longitude; userLocationEnabled = true;
                }
                else
                {
                    // With no location at all, latitude and longitude stay 0 and the user's
                    // location is hidden, which makes FindNearLocation centre on the first store
                    // instead.
                    userLocationEnabled = false;
                }
            }
            FindNearLocation(longitude, latitude, userLocationEnabled, all);
        }
        /// <summary>
        /// Takes longitude before latitude, the same order SearchStore receives them in.
        /// </summary>
        async void FindNearLocation(double longitude, double latitude, bool showUserLocation = true, bool all = false)
        {
            var nearestPosition = new Position(latitude, longitude);
            List<Store> stores = await ApiManager.Instance.SearchStore(longitude, latitude);
            // Map circles, pins and camera are changed on the main thread, since code after the
            // awaited API call is not guaranteed to resume there.
            Device.BeginInvokeOnMainThread(() =>
            {
                Global.Instance.HideHud();
                mapView.Circles.Clear();
                mapView.Pins.Clear();
                mapView.MyLocationEnabled = showUserLocation;
                nearestPosition = new Position(latitude, longitude);

                // When the user's position is not shown, the view centres on the first store
                // returned, if any, rather than on the possibly meaningless search point.
                if (!showUserLocation)
                {
                    if(stores?.Count > 0)
                    {
                        var nearestStore = stores.FirstOrDefault();
                        nearestPosition = new Position(nearestStore.Latitude, nearestStore.Longitude);
                    }
                }

                var circle = new Circle
                {
                    Center = nearestPosition,
                    Radius = Distance.FromKilometers(2),
                    StrokeColor = Color.Gray,
                    FillColor = Color.FromRgba(0x00, 0x00, 0xFF, 0x20)
                };

                mapView.Circles.Add(circle);


                if (stores?.Count > 0)
                {
                    // Only the first pin in the API's order is red; every later pin is orange.
                    bool isFirst = true;
                    foreach (var store in stores)
                    {
                        string pinLabel = "";
                        if (string.IsNullOrEmpty(store.DistanceValue))
                        {
                            pinLabel = "CH " + store.Name;
                        }
                        else
                        {
                            // A store with DistanceValue "1.2 km" and phone "0123" gets the label
                            // "1.2 km - CH Name - SĐT: 0123".
                            pinLabel = $"{store.DistanceValue} - CH {store.Name}";
                        }
                        var position = new Position(store.Latitude, store.Longitude);
                        var pin = new Pin
                        {
                            Type = PinType.Generic,
                            Position = position,
                            Label = pinLabel + (string.IsNullOrEmpty(store.PhoneNumber) ? "" : (" - SĐT: " + store.PhoneNumber)),
                            Address = store.Address,
                            Icon = BitmapDescriptorFactory.DefaultMarker(isFirst ? Color.Red : Color.Orange),
                            Tag = store
                        };
                        isFirst = false;
                        // The Store is kept in the pin's Tag so the click handler can fill the
                        // bottom view without another lookup.
                        pin.Clicked += OnMapPinClicked;
                        mapView.Pins.Add(pin);
                    }
                }

                // Zooms to a 6 km radius for the all-stores choice and 3 km otherwise, without
                // animation.
                mapView.MoveToRegion(MapSpan.FromCenterAndRadius(nearestPosition, Distance.FromKilometers(all ? 6 : 3)), false);
            });
        }

        private void OnMapPinClicked(object sender, EventArgs e)
        {
            // Pins whose Tag is not a Store are ignored.
            if ((sender as Pin).Tag is Store store) {
                UpdateBottomView(store);
            }
        }
        /// <summary>
        /// With a null store it only sets visibility, leaving the previous texts and
        /// StorePhoneNumber unchanged.
        /// </summary>
        private void UpdateBottomView(Store store, bool show = true)
        {
            BottomView.IsVisible = show;
            if (store != null)
            {
                if (string.IsNullOrEmpty(store.DistanceValue))
                {
                    Name.Text = "CH " + store.Name;
                }
                else
                {
                    Name.Text = store.DistanceValue + " - CH " + store.Name;
                }  
                Address.Text = store.Address;
                string phone = string.IsNullOrEmpty(store.PhoneNumber) ? "" : store.PhoneNumber;
                if (phone != null)
                {
                    // Strips dots, spaces, dashes and plus signs so a value usable in a tel: link
                    // remains: "+1 234.567-890" becomes "1234567890".
                    phone = phone.Replace(".", "").Replace(" ", "").Replace("-", "").Replace("+", "");
                }
                PhoneNumber.Text = "SĐT:" + phone;

                StorePhoneNumber = phone;
            }
        }
        void OnCallButtonClicked(object sender, EventArgs e)
        {
            if (StorePhoneNumber != null)
            {
                Device.OpenUri(new Uri(string.Format("tel:{0}", StorePhoneNumber)));
            }
        }
        /// <summary>
        /// Shorter or blank input hides the suggestions at once without any place search.
        /// </summary>
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var keyword = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(keyword))
            {
                UpdateSuggestionAndShow(false);
                return;
            }

            // The length is checked after trimming, so "  abc  " counts as three characters and is
            // ignored.
            if (keyword.Trim().Length < 5)
            {
                UpdateSuggestionAndShow(false);
                return;
            }

            // Replies may come back out of order, so a reply for a keyword that is no longer in
            // the box is dropped.
            var places = await LocationManager.Instance.SearchPlaceInfo(keyword);
            // The comparison uses the untrimmed text, so even a change in surrounding spaces drops
            // the reply.
            if (keyword != SearchBar.Text)
            {
                return;
            }
            if (places != null && places.Count > 0)
            {
                UpdateSuggestionAndShow(true, places);
            }
            else
            {
                UpdateSuggestionAndShow(false);
            }
        }

        private void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            // The selected item is cast to AddressCellViewModel, the only type put into
            // DataSource.
            PlaceDTO selectedPlace = (e.SelectedItem as AddressCellViewModel).Place;
            FindNearLocation(selectedPlace.Geometry.Location.Longitude, selectedPlace.Geometry.Location.Latitude,true, false);
            // The handler is detached while the box is filled with the chosen address, so that
            // text change does not start another place search.
            SearchBar.TextChanged -= SearchBar_TextChanged;
            SearchBar.Text = selectedPlace.FormattedAddress;
            SearchBar.TextChanged += SearchBar_TextChanged;
            // Clearing the selection raises the selection event again with null, which the guard
            // at the top returns from.
            AddressListview.SelectedItem = null;
            AddressListview.IsVisible = false;
        }

        private void UpdateSuggestionAndShow(bool showSuggestion = true, List<PlaceDTO> sources = null)
        {
            if (showSuggestion)
            {
                // Resetting the BindingContext to null and back to this makes bindings read
                // DataSource again, including when it was just created.
                BindingContext = null;
                if (DataSource == null)
                {
                    DataSource = new ObservableCollection<AddressCellViewModel>();
                }
                else
                {
                    DataSource.Clear();
                }
                if (sources != null)
                {
                    foreach (var item in sources)
                    {
                        DataSource.Add(new AddressCellViewModel(item));
                    }
                }
                BindingContext = this;


                // The list shows at most two 50-unit rows: one place gives 50, five places give
                // 100.
                AddressListview.HeightRequest = (sources.Count > 2 ? 2 : sources.Count) * 50;
                AddressListview.IsVisible = true;
                // Showing suggestions always hides the bottom view, so the two never overlap.
                UpdateBottomView(null, false);
            }
            else
            {
                AddressListview.IsVisible = false;
                UpdateBottomView(null, false);
            }
        }
        /// <summary>
        /// Show popup list
        /// </summary>
        async void ShowPopUpChooseSearchRange()
        {
            var items = new string[] { "Gần nhất", "Tất cả" };
            // DisplayActionSheet returns the tapped button's text, or null when dismissed;
            // choosing "Cancel" matches neither item, so nothing happens.
            var action = await DisplayActionSheet(null, "Cancel", null, items);
            if (action != null)
            {
                for (var i = 0; i < items.Length; i++)
                {
                    if (action.Equals(items[i]))
                    {
                        // Both choices rerun the full location lookup; the second passes all =
                        // true only to widen the final zoom from 3 km to 6 km.
                        if (i == 0)
                        {
                            FindNearUserLocation();
                        }
                        else if (i == 1)
                        {
                            FindNearUserLocation(true);
                        }
                    }
                }
            }
        }
    }
}

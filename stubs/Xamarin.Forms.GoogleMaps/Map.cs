// Stand-in for Xamarin.Forms.GoogleMaps' Map: holds the pins, circles, settings and region the app sets;
// the phone raises taps through SendMapClicked and SendPinClicked.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public IList<Circle> Circles { get; } = new ObservableCollection<Circle>();
        public Pin SelectedPin { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public bool MyLocationEnabled { get; set; }
        public MapSpan Region { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;
        public event EventHandler<PinClickedEventArgs> PinClicked;

        /// <summary>
        /// The animate flag is ignored here; the library animates the camera move when it is true.
        /// </summary>
        public void MoveToRegion(MapSpan span, bool animate = true)
        {
            Region = span;
        }

        public void SendMapClicked()
        {
            SelectedPin = null;
            MapClicked?.Invoke(this, new MapClickedEventArgs());
        }

        public void SendPinClicked(Pin pin)
        {
            SelectedPin = pin;
            PinClicked?.Invoke(this, new PinClickedEventArgs());
            pin.SendClicked();
        }
    }

    public class UiSettings
    {
        public bool CompassEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
    }

    public class PinClickedEventArgs : EventArgs
    {
    }
}

// Stand-in for Xamarin.Forms.GoogleMaps' Pin, PinType and marker icons: they hold what the app sets.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public enum PinType
    {
        Generic,
        Place
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public BitmapDescriptor Icon { get; set; }
        public object Tag { get; set; }

        public event EventHandler Clicked;

        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BitmapDescriptor
    {
        internal BitmapDescriptor(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor DefaultMarker(Color color)
        {
            return new BitmapDescriptor(color);
        }
    }
}

// Stand-in for ImageCircle's CircleImage: an Image that holds its border settings.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
        public Color BorderColor { get; set; }
        public int BorderThickness { get; set; }
    }
}

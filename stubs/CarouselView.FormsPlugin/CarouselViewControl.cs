// Stand-in for CarouselView.FormsPlugin's CarouselViewControl: holds its items and settings; nothing renders.
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Plain properties here, not bindable as in the plugin.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }
        public bool ShowIndicators { get; set; }
        public int InterPageSpacing { get; set; }
    }
}

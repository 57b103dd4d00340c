// Stand-in for Syncfusion's SfChart: holds its axes and series; the series share the chart's
// BindingContext so their ItemsSource bindings follow it. Nothing renders.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        public SfChart()
        {
            Series.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (ChartSeries series in e.NewItems)
                    {
                        SetInheritedBindingContext(series, BindingContext);
                    }
                }
            };
        }

        public ChartAxis PrimaryAxis { get; set; }
        public ChartAxis SecondaryAxis { get; set; }
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in Series)
            {
                SetInheritedBindingContext(series, BindingContext);
            }
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public abstract class ChartAxis
    {
    }

    public class CategoryAxis : ChartAxis
    {
    }

    public class NumericalAxis : ChartAxis
    {
    }
}

// Stand-in for Syncfusion's SfChart: a View that holds its series, axes, colour model and
// behaviours and hands its BindingContext on to its series, so their ItemsSource binds. Nothing
// is drawn.
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SfChart : View
    {
        public static readonly BindableProperty SeriesProperty = BindableProperty.Create(nameof(Series), typeof(ChartSeriesCollection), typeof(SfChart),
            defaultValueCreator: bindable => new ChartSeriesCollection());
        public static readonly BindableProperty ChartBehaviorsProperty = BindableProperty.Create(nameof(ChartBehaviors), typeof(ChartBehaviorCollection), typeof(SfChart),
            defaultValueCreator: bindable => new ChartBehaviorCollection());
        public static readonly BindableProperty PrimaryAxisProperty = BindableProperty.Create(nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart));
        public static readonly BindableProperty SecondaryAxisProperty = BindableProperty.Create(nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart));
        public static readonly BindableProperty ColorModelProperty = BindableProperty.Create(nameof(ColorModel), typeof(ChartColorModel), typeof(SfChart));

        public ChartSeriesCollection Series { get => (ChartSeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }
        public ChartBehaviorCollection ChartBehaviors { get => (ChartBehaviorCollection)GetValue(ChartBehaviorsProperty); set => SetValue(ChartBehaviorsProperty, value); }
        public ChartAxis PrimaryAxis { get => (ChartAxis)GetValue(PrimaryAxisProperty); set => SetValue(PrimaryAxisProperty, value); }
        public ChartAxis SecondaryAxis { get => (ChartAxis)GetValue(SecondaryAxisProperty); set => SetValue(SecondaryAxisProperty, value); }
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }

        public SfChart()
        {
            Series.CollectionChanged += (sender, e) => PassBindingContext();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext();
        }

        void PassBindingContext()
        {
            foreach (var series in Series)
                SetInheritedBindingContext(series, BindingContext);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    public class ChartBehaviorCollection : ObservableCollection<ChartBehavior> { }

    public enum ChartLegendIcon { Circle }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries));
        public static readonly BindableProperty XBindingPathProperty = BindableProperty.Create(nameof(XBindingPath), typeof(string), typeof(ChartSeries));
        public static readonly BindableProperty YBindingPathProperty = BindableProperty.Create(nameof(YBindingPath), typeof(string), typeof(ChartSeries));
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(ChartSeries));
        public static readonly BindableProperty LegendIconProperty = BindableProperty.Create(nameof(LegendIcon), typeof(ChartLegendIcon), typeof(ChartSeries), ChartLegendIcon.Circle);
        public static readonly BindableProperty EnableAnimationProperty = BindableProperty.Create(nameof(EnableAnimation), typeof(bool), typeof(ChartSeries), false);
        public static readonly BindableProperty EnableTooltipProperty = BindableProperty.Create(nameof(EnableTooltip), typeof(bool), typeof(ChartSeries), false);
        public static readonly BindableProperty TooltipTemplateProperty = BindableProperty.Create(nameof(TooltipTemplate), typeof(DataTemplate), typeof(ChartSeries));
        public static readonly BindableProperty EnableDataPointSelectionProperty = BindableProperty.Create(nameof(EnableDataPointSelection), typeof(bool), typeof(ChartSeries), false);
        public static readonly BindableProperty SelectedDataPointColorProperty = BindableProperty.Create(nameof(SelectedDataPointColor), typeof(Color), typeof(ChartSeries), Color.Default);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string XBindingPath { get => (string)GetValue(XBindingPathProperty); set => SetValue(XBindingPathProperty, value); }
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public ChartLegendIcon LegendIcon { get => (ChartLegendIcon)GetValue(LegendIconProperty); set => SetValue(LegendIconProperty, value); }
        public bool EnableAnimation { get => (bool)GetValue(EnableAnimationProperty); set => SetValue(EnableAnimationProperty, value); }
        public bool EnableTooltip { get => (bool)GetValue(EnableTooltipProperty); set => SetValue(EnableTooltipProperty, value); }
        public DataTemplate TooltipTemplate { get => (DataTemplate)GetValue(TooltipTemplateProperty); set => SetValue(TooltipTemplateProperty, value); }
        public bool EnableDataPointSelection { get => (bool)GetValue(EnableDataPointSelectionProperty); set => SetValue(EnableDataPointSelectionProperty, value); }
        public Color SelectedDataPointColor { get => (Color)GetValue(SelectedDataPointColorProperty); set => SetValue(SelectedDataPointColorProperty, value); }
    }

    public class ColumnSeries : ChartSeries { }

    public abstract class ChartAxis : BindableObject
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartAxis), true);
        public static readonly BindableProperty ShowMajorGridLinesProperty = BindableProperty.Create(nameof(ShowMajorGridLines), typeof(bool), typeof(ChartAxis), true);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool ShowMajorGridLines { get => (bool)GetValue(ShowMajorGridLinesProperty); set => SetValue(ShowMajorGridLinesProperty, value); }
    }

    public class CategoryAxis : ChartAxis { }

    public class NumericalAxis : ChartAxis
    {
        public static readonly BindableProperty ShowMinorGridLinesProperty = BindableProperty.Create(nameof(ShowMinorGridLines), typeof(bool), typeof(NumericalAxis), true);

        public bool ShowMinorGridLines { get => (bool)GetValue(ShowMinorGridLinesProperty); set => SetValue(ShowMinorGridLinesProperty, value); }
    }

    public enum ChartColorPalette { Natural }

    public class ChartColorModel : BindableObject
    {
        public static readonly BindableProperty PaletteProperty = BindableProperty.Create(nameof(Palette), typeof(ChartColorPalette), typeof(ChartColorModel), ChartColorPalette.Natural);

        public ChartColorPalette Palette { get => (ChartColorPalette)GetValue(PaletteProperty); set => SetValue(PaletteProperty, value); }
    }

    public abstract class ChartBehavior : BindableObject { }

    public enum ZoomMode { X }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public static readonly BindableProperty ZoomModeProperty = BindableProperty.Create(nameof(ZoomMode), typeof(ZoomMode), typeof(ChartZoomPanBehavior), ZoomMode.X);

        public ZoomMode ZoomMode { get => (ZoomMode)GetValue(ZoomModeProperty); set => SetValue(ZoomModeProperty, value); }
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ChartTooltipBehavior), Color.Default);

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    }
}

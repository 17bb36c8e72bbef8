/*
 * Builds, in code, one dashboard card: a framed grid with a title row, two doughnut charts side by
 * side, and a chart-type caption under each. LoadDataTemplate assembles the card, and helper
 * methods build each chart, its overlaid summary and its caption. Every binding path is relative
 * to the card's binding context, except the year and the tap command, which bind to the object
 * found under the name "dashboardlst". Styles, colors and sizes come from FindResource, which
 * walks parentValues in order before falling back to the application's resources.
 */
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.Views.Main
{
    public partial class DashBoard : ContentPage
    {
        private sealed partial class DoughnutChartTemplate
        {
            /// <summary>
            /// Returns the card's root Frame. Each call builds a fresh tree, so cards made from
            /// this template share no elements.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var element = new Frame();
                // Gives the frame its own NameScope, so any names registered inside this card are
                // kept apart from those in other cards built by the template.
                var nameScope = new NameScope();
                NameScope.SetNameScope(element, nameScope);
                element.Style = (Style)FindResource("FrameDashboardModule");
                element.Padding = new Thickness(5);

                // The rows are 50, 150 and auto-sized, and the two star columns split the width
                // equally. On a 300-unit-wide card, each chart column gets 150.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = 50 },
                        new RowDefinition { Height = 150 },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // Spanning both columns keeps the title row from being squeezed into the left
                // half.
                Grid.SetColumnSpan(stackLayout, 2);
                stackLayout.Children.Add(new Label
                {
                    Text = "thumbs_up_down",
                    FontFamily = (string)FindResource("MaterialIcons"),
                    TextColor = (Color)FindResource("BorderBottom"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24
                });

                var chartNameSpan = new Span
                {
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                };
                // If TenLoaiChart is "X", this span shows "X -", and the year span after it
                // completes the title.
                chartNameSpan.SetBinding(Span.TextProperty, new Binding("TenLoaiChart", stringFormat: "{0} -"));
                var yearSpan = new Span
                {
                    Style = (Style)FindResource("SpanTitle"),
                    TextColor = (Color)FindResource("ColorRed")
                };
                // The source is resolved once, while the template is built. If no "dashboardlst"
                // is found in parentValues, the binding gets a null source.
                yearSpan.SetBinding(Span.TextProperty, new Binding("BindingContext.Year", source: FindByName("dashboardlst")));
                stackLayout.Children.Add(new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FormattedText = new FormattedString
                    {
                        Spans = { chartNameSpan, yearSpan }
                    }
                });
                grid.Children.Add(stackLayout);

                var redColor = new Color(0.8352941274642944, 0, 0, 1);
                var blueColor = new Color(0.16078431904315948, 0.3843137323856354, 1, 1);
                var greenColor = (Color)FindResource("ColorGreen");

                // The left chart fills redColor and blueColor. The right chart uses redColor with
                // the resource color "ColorGreen", and the summaries below use matching blue and
                // green text.
                var sfChart = CreateDoughnutChart("chartHaiLong_1.Chart_1", CreateGradient(redColor), CreateGradient(blueColor));
                Grid.SetRow(sfChart, 1);
                grid.Children.Add(sfChart);

                var sfChart1 = CreateDoughnutChart("chartHaiLong_2.Chart_1", CreateGradient(redColor), CreateGradient(greenColor));
                Grid.SetRow(sfChart1, 1);
                Grid.SetColumn(sfChart1, 1);
                grid.Children.Add(sfChart1);

                // The summary is added to the same cell as its chart, after it, so it is drawn
                // over the doughnut's center and receives the taps there.
                var firstSummary = CreateSummary("chartHaiLong_1", "ColorBlue");
                Grid.SetRow(firstSummary, 1);
                grid.Children.Add(firstSummary);

                var secondSummary = CreateSummary("chartHaiLong_2", "ColorGreen");
                Grid.SetRow(secondSummary, 1);
                Grid.SetColumn(secondSummary, 1);
                grid.Children.Add(secondSummary);

                var firstChartType = CreateChartTypeLabel("chartHaiLong_1.LoaiChart");
                Grid.SetRow(firstChartType, 2);
                grid.Children.Add(firstChartType);

                var secondChartType = CreateChartTypeLabel("chartHaiLong_2.LoaiChart");
                Grid.SetRow(secondChartType, 2);
                Grid.SetColumn(secondChartType, 1);
                grid.Children.Add(secondChartType);

                element.Content = grid;
                return element;
            }

            /// <summary>
            /// Binds the series to a collection at itemsSourcePath, whose items must expose Name
            /// and Value properties. With a custom palette, slices take firstColor, then
            /// secondColor, in item order.
            /// </summary>
            private SfChart CreateDoughnutChart(string itemsSourcePath, ChartGradientColor firstColor, ChartGradientColor secondColor)
            {
                var series = new DoughnutSeries
                {
                    XBindingPath = "Name",
                    YBindingPath = "Value",
                    ExplodeOnTouch = false,
                    LegendIcon = ChartLegendIcon.Circle,
                    EnableAnimation = true,
                    DoughnutCoefficient = 0.84,
                    ColorModel = new ChartColorModel
                    {
                        Palette = ChartColorPalette.Custom,
                        CustomGradientColors = { firstColor, secondColor }
                    }
                };
                series.SetBinding(ChartSeries.ItemsSourceProperty, new Binding(itemsSourcePath));

                var chart = new SfChart
                {
                    Rotation = -90,
                    Scale = PlatformScale(),
                    RotationY = 0,
                    BackgroundColor = Color.Transparent
                };
                chart.Series.Add(series);
                return chart;
            }

            /// <summary>
            /// Both stops use the same color, so the vertical gradient from bottom (y=1) to top
            /// (y=0) renders as a solid fill.
            /// </summary>
            private static ChartGradientColor CreateGradient(Color color)
            {
                return new ChartGradientColor
                {
                    StartPoint = new Point(0.5, 1),
                    EndPoint = new Point(0.5, 0),
                    GradientStops =
                    {
                        new ChartGradientStop { Color = color, Offset = 0f },
                        new ChartGradientStop { Color = color, Offset = 1f }
                    }
                };
            }

            /// <summary>
            /// Tapping the summary runs the Go_Nop_TraKetQua command with the object at chartPath
            /// as its parameter. The two labels show that object's TongHaiLong and LuotDanhGia.
            /// </summary>
            private StackLayout CreateSummary(string chartPath, string colorKey)
            {
                var stackLayout = new StackLayout
                {
                    Spacing = 0,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.Go_Nop_TraKetQua", source: FindByName("dashboardlst")));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(chartPath));
                stackLayout.GestureRecognizers.Add(tapGesture);

                var totalLabel = new Label
                {
                    TextColor = (Color)FindResource(colorKey),
                    Style = (Style)FindResource("LabelBold"),
                    FontSize = (double)FindResource("sizeChart"),
                    HorizontalOptions = LayoutOptions.Center
                };
                totalLabel.SetBinding(Label.TextProperty, new Binding(chartPath + ".TongHaiLong"));
                stackLayout.Children.Add(totalLabel);

                var countLabel = new Label
                {
                    Style = (Style)FindResource("LabelBold"),
                    FontSize = 12,
                    TextColor = (Color)FindResource(colorKey),
                    HorizontalOptions = LayoutOptions.Center
                };
                countLabel.SetBinding(Label.TextProperty, new Binding(chartPath + ".LuotDanhGia"));
                stackLayout.Children.Add(countLabel);

                return stackLayout;
            }

            /// <summary>
            /// Binds a caption under a chart to the given path, in grey text with the "LabelNormal"
            /// style.
            /// </summary>
            private Label CreateChartTypeLabel(string path)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 15,
                    TextColor = (Color)FindResource("ColorGrey"),
                    Style = (Style)FindResource("LabelNormal")
                };
                label.SetBinding(Label.TextProperty, new Binding(path));
                return label;
            }

            /// <summary>
            /// Scales the chart by 1.3 on Android and 1.4 on iOS. Every other platform keeps 1.0.
            /// </summary>
            private static double PlatformScale()
            {
                if (Device.RuntimePlatform == Device.Android)
                    return 1.3;
                if (Device.RuntimePlatform == Device.iOS)
                    return 1.4;
                return 1.0;
            }

            /// <summary>
            /// Returns the first match for key, walking parentValues in order. A provider is only
            /// consulted when IsResourcesCreated is true, which avoids creating an empty dictionary
            /// just to search it.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    var provider = parent as IResourcesProvider;
                    // If a parent is itself a ResourceDictionary, that dictionary is searched
                    // directly.
                    ResourceDictionary resources = provider != null && provider.IsResourcesCreated
                        ? provider.Resources
                        : parent as ResourceDictionary;
                    if (resources != null && resources.TryGetValue(key, out object value))
                        return value;
                }
                // Used only when no parent has the key. The callers cast the result directly, so
                // the resource must exist and be of the expected type.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Returns the first non-null match found in the name scopes of the bindable objects in
            /// parentValues, or null if none has the name. Parents that are not BindableObject, or
            /// that have no scope, are skipped.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (object parent in parentValues)
                {
                    var bindable = parent as BindableObject;
                    INameScope scope = bindable == null ? null : NameScope.GetNameScope(bindable);
                    object found = scope?.FindByName(name);
                    if (found != null)
                        return found;
                }
                return null;
            }
        }
    }
}

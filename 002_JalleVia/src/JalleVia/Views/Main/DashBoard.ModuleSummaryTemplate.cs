/*
 * Builds in code the item template for one module's summary row on the dashboard. Each row is a
 * four-column grid: icon and name first, then three counts bound to Tong, ConHan and QuaHan, then
 * a thin separator below. Tapping a row runs the GoDsThongKe command from dashboardlst's binding
 * context and passes it the row's item. Colors and font size come from the page's resources first,
 * then from the application's.
 */
using JalleVia.Services.Providers;

using PanCardView.EventArgs;

using Syncfusion.SfChart.XForms;

using Xamarin.Forms;

namespace JalleVia.Views.Main
{
    public partial class DashBoard : ContentPage
    {
        /// <summary>
        /// DataTemplate runs this factory once for each row it creates, so every row gets its own
        /// views and its own tap recognizer.
        /// </summary>
        private DataTemplate CreateModuleSummaryTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    Padding = new Thickness(5, 0)
                };
                // The row setting only matters if the grid is placed inside a parent Grid.
                Grid.SetRow(grid, 1);

                var tap = new TapGestureRecognizer();
                // The row's binding context is the item, so the command is bound through
                // dashboardlst to reach the list's own context.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoDsThongKe", source: dashboardlst));
                // Binding to "." passes the whole bound item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // The star weights split the width 2:1:1:1. For example, 200 units of width become
                // 80 for the header and 40 for each count.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // The first row takes the remaining height, and the second row shrinks to the
                // 1-unit separator.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };

                var icon = new Image
                {
                    HeightRequest = 32,
                    WidthRequest = 32,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
                header.Children.Add(icon);

                var name = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 0, 5)
                };
                name.SetBinding(Label.TextProperty, new Binding("TenModule"));
                header.Children.Add(name);

                // No row or column is set, so the header goes to row 0, column 0.
                grid.Children.Add(header);

                grid.Children.Add(CreateCountLabel("Tong", 1, "ColorGreen"));
                grid.Children.Add(CreateCountLabel("ConHan", 2, "ColorPrimaryHome"));
                grid.Children.Add(CreateCountLabel("QuaHan", 3, "ColorRed"));

                var separator = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = FindResource<Color>("BorderBottom"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Spanning all four columns draws the line under the whole row.
                Grid.SetColumnSpan(separator, 4);
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                return grid;
            });
        }

        private Label CreateCountLabel(string path, int column, string colorKey)
        {
            var label = new Label
            {
                TextColor = FindResource<Color>(colorKey),
                FontSize = FindResource<double>("SizeTitle_DB"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(label, column);
            // With this format, 1234.5 shows as "1,234.5" and 0 shows as "0". The grouping and
            // decimal signs follow the current culture.
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: "{0:#,##0.###}"));
            return label;
        }

        /// <summary>
        /// A key on the page overrides the application's. If the value has a different type, the
        /// cast throws.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}

/*
 * Builds two item views in code rather than XAML: a tooltip panel and a four-column statistics row
 * cell. Each factory creates fresh controls on every call and sets bindings only by property name,
 * so the values come from whatever BindingContext the host gives the returned view. Both methods
 * are static and share no state.
 */
using System.Net.Http.Headers;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.ViewModels;
using JalleVia.Services.IDatabase;
using JalleVia.Services;
namespace JalleVia.Views.ThongKe.DoanhNghiep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTrongNuoc : ContentPage
    {
        /// <summary>
        /// Stacks a bound name, a thin white rule and a bound value on a dark grey panel. It
        /// returns object, which matches the Func&lt;object&gt; shape that a DataTemplate accepts.
        /// </summary>
        private static object CreateTooltipView()
        {
            var layout = new StackLayout
            {
                BackgroundColor = Color.FromRgb(64, 64, 65)
            };

            var nameLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Helvetica",
                FontSize = 12
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            layout.Children.Add(nameLabel);

            var separator = new BoxView
            {
                Color = Color.White,
                HeightRequest = 0.75,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 1);
            layout.Children.Add(separator);

            var valueLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Helvetica",
                Margin = new Thickness(0),
                FontSize = 12
            };
            // The value is shown after a fixed text prefix, so for a Value of 42 the label reads
            // that prefix followed by 42.
            valueLabel.SetBinding(Label.TextProperty, new Binding("Value", stringFormat: "Tổng số: {0}"));
            layout.Children.Add(valueLabel);

            return layout;
        }

        /// <summary>
        /// Wraps the grid in a ViewCell so it can serve as a list row.
        /// </summary>
        private static object CreateThongKeCell()
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Row 0 sizes to the labels, which all sit in row 0 by default. Row 1 is exactly one
            // unit tall and holds only the divider line.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            // Star widths 2, 1, 1 and 1 split the row into fifths. At 500 units wide, the category
            // column gets 200 and each number column gets 100.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var loaiLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 5)
            };
            Grid.SetColumn(loaiLabel, 0);
            loaiLabel.SetBinding(Label.TextProperty, new Binding("LoaiThongKe"));
            grid.Children.Add(loaiLabel);

            var tongSoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(tongSoLabel, 1);
            // Groups thousands and keeps up to three decimals without padding. For example,
            // 1234567.5 shows as 1,234,567.5 and 0 shows as 0, with separators taken from the
            // current culture.
            tongSoLabel.SetBinding(Label.TextProperty, new Binding("TongSo", stringFormat: "{0:#,##0.###}"));
            grid.Children.Add(tongSoLabel);

            var namTruocLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(namTruocLabel, 2);
            namTruocLabel.SetBinding(Label.TextProperty, new Binding("TongSoNamTruoc", stringFormat: "{0:#,##0.###}"));
            grid.Children.Add(namTruocLabel);

            var tyLeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(tyLeLabel, 3);
            // No format string is given here, so the ratio appears in its plain string form.
            tyLeLabel.SetBinding(Label.TextProperty, new Binding("TyLeSoLuong"));
            grid.Children.Add(tyLeLabel);

            var border = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(border, 1);
            Grid.SetColumnSpan(border, 4);
            // A dynamic resource follows later changes to the ColorGreyBorder entry. If that key
            // is missing, the line keeps the default background.
            border.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorGreyBorder");
            grid.Children.Add(border);

            return new ViewCell { View = grid };
        }
    }
}

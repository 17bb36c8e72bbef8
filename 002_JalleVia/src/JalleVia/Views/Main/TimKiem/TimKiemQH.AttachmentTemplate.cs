/*
 * Builds, in code, the row template for an attachment list on this page: an icon, a thin divider
 * and an underlined italic title. The title is bound to each item's "title", and tapping it runs a
 * command taken from the binding context of listVanBan, with the row's item as the parameter.
 */
using JalleVia.Models;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.ViewModels.Main.TimKiem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemQH : ContentPage
    {
        private DataTemplate CreateTapTinDinhKemTemplate()
        {
            // The factory runs each time a row is created, so every row gets its own views and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The fixed 30-unit column holds the icon, the Auto column fits the 1-unit
                // separator, and the Star column gives the title the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    FontFamily = (string)FindStaticResource("MaterialIcons"),
                    TextColor = (Color)FindStaticResource("ColorPrimary"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24
                };
                // No column is set, so the icon stays in column 0.
                grid.Children.Add(icon);

                var separator = new BoxView
                {
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#DDDDDD")
                };
                Grid.SetColumn(separator, 1);
                grid.Children.Add(separator);

                var title = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextDecorations = TextDecorations.Underline,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(title, 2);
                title.SetBinding(Label.TextProperty, "title");

                var tap = new TapGestureRecognizer();
                // The source is listVanBan, so the command comes from the list's context, not from
                // the row's own attachment item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listVanBan));
                // The binding path "." passes the row's bound item itself as the command
                // parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                title.GestureRecognizers.Add(tap);
                grid.Children.Add(title);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a key here takes precedence over an
            // application-level key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

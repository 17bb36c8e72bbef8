/*
 * Builds the row template for a list of attached files and finds the icon font those rows use.
 * Each row puts a fixed icon in a 14-unit column next to the item's name. Tapping the name runs a
 * command taken from listGiaoViec's binding context, passing the tapped item. The font lookup
 * checks the page's resources before the application's.
 */
using JalleVia.Extensions;
using JalleVia.Models.Dashboard;
using Microsoft.AspNet.SignalR.Client;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TT_ListView : ContentPage
    {
        private DataTemplate CreateTapTinDinhKemTemplate()
        {
            // The factory runs once for each row, so every row gets its own labels and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var container = new StackLayout();

                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindMaterialIconsFont()
                };
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The source is listGiaoViec, not the row, so the command is read from that list's
                // BindingContext; binding "." passes the whole row item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                container.Children.Add(grid);
                return container;
            });
        }

        private string FindMaterialIconsFont()
        {
            // If neither resource set holds the key, or the value is not a string, the result is
            // null.
            if (Resources != null && Resources.TryGetValue("MaterialIcons", out var font))
                return font as string;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("MaterialIcons", out font))
                return font as string;
            return null;
        }
    }
}

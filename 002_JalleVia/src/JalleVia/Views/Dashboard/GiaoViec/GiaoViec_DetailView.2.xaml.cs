/*
 * Builds the item template for attachment rows: each row is a two-column grid with an
 * "attach_file" glyph from the MaterialIcons font beside a label bound to the item's "name".
 * Tapping the name runs the TapTinDinhKiem command from listGiaoViec's binding context, with the
 * row's item as the parameter.
 */
using JalleVia.BackgroundServices;
using JalleVia.Helpers;
using JalleVia.ModelsDataBase.Database.DatabaseHelper;
using JalleVia.Renderers;
using JalleVia.ViewModels.Dashboard;
using FFImageLoading.Forms;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static JalleVia.Models.ChiTietGiaoViecModel;
using static JalleVia.Models.GiaoViecParams;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_DetailView : ContentPage
    {
        DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs for every row created, so each row gets its own grid, labels
            // and gesture recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };

                // Column 0 is a fixed 14 units wide for the icon, and the star column gets all
                // remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("14") });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("18"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = (string)Application.Current.Resources["MaterialIcons"]
                };

                // No column is set, so the icon stays in column 0.
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tapName = new TapGestureRecognizer();
                // The source is listGiaoViec, so the command is looked up on its binding context
                // and not on the row item.
                tapName.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // The "." path passes the whole row item as the command parameter.
                tapName.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                name.GestureRecognizers.Add(tapName);

                grid.Children.Add(name);

                return grid;
            });
        }
    }
}

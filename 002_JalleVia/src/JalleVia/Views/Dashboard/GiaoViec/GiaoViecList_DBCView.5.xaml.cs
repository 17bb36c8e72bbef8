/*
 * Builds the row template for the assignment list: each row is a two-column grid with an
 * attachment glyph and the item's name, and tapping the name runs a command taken from the
 * listGiaoViec element's binding context, passing the tapped item.
 */
using JalleVia.CustomCell.Partial;
using JalleVia.CustomCell.Template;
using JalleVia.Helper;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Service;
using JalleVia.Views.Dashboard.Detail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecList_DBCView : ContentPage
    {
        private DataTemplate CreateGiaoViecItemTemplate()
        {
            // The factory runs once for every row created, so each row gets its own labels and tap
            // recognizer.
            var ListGiaoViec = new DataTemplate(() =>
            {
                object materialIcons;
                // Looks in the page's resources first and falls back to application-wide
                // resources; the result is cast to string as the font family.
                if (!Resources.TryGetValue("MaterialIcons", out materialIcons))
                    materialIcons = Application.Current.Resources["MaterialIcons"];
                var attach_file = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    FontFamily = (string)materialIcons,
                    VerticalOptions = LayoutOptions.Center
                };
                var name_giao_viec = new Label();
                Grid.SetColumn(name_giao_viec, 1);
                name_giao_viec.SetBinding(Label.TextProperty, "name");
                var tap = new TapGestureRecognizer();
                // The row's own binding context is the item, so the command is bound through
                // listGiaoViec instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // The path "." passes the whole item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name_giao_viec.GestureRecognizers.Add(tap);
                return new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(14) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    Children =
                    {
                        attach_file,
                        name_giao_viec
                    }
                };
            });
            return ListGiaoViec;
        }
    }
}

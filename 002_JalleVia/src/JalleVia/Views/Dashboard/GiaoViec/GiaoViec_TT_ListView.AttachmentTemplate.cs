/*
 * Builds in code the data template for attachment rows: a two-column grid with an icon glyph in a
 * fixed 14-unit column and the item's bound "name" text beside it. Tapping the name runs a command
 * from listGiaoViec's binding context, passing the row's item.
 */
namespace JalleVia.Views.Dashboard.GiaoViec
{
    using Xamarin.Forms;

    public partial class GiaoViec_TT_ListView : Xamarin.Forms.ContentPage
    {
        private DataTemplate CreateTinDinhKemTemplate()
        {
            return new DataTemplate(() =>
            {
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
                    VerticalOptions = LayoutOptions.Center
                };
                object fontFamily;
                // The page's own resources are checked first, then the application's; if neither
                // holds a string under this key, FontFamily ends up null and the default font is
                // used.
                if (!Resources.TryGetValue("MaterialIcons", out fontFamily) && Application.Current != null)
                {
                    Application.Current.Resources.TryGetValue("MaterialIcons", out fontFamily);
                }
                icon.FontFamily = fontFamily as string;
                grid.Children.Add(icon);

                var name = new Label();
                name.SetValue(Grid.ColumnProperty, 1);
                name.SetBinding(Label.TextProperty, new Binding("name"));

                var tap = new TapGestureRecognizer();
                // The row's BindingContext is the attachment item, so the command is read through
                // listGiaoViec's context instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // "." binds the whole row item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                name.GestureRecognizers.Add(tap);

                grid.Children.Add(name);
                return grid;
            });
        }
    }
}

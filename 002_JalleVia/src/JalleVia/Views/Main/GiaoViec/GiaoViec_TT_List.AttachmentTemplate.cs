/*
 * Builds in code the view for one attachment row: a stack holding a two-column grid with a gray
 * icon-font glyph and a label bound to the item's "name". Tapping the name runs a command taken
 * from listGiaoViec's binding context.
 */
using Xamarin.Forms;

namespace JalleVia.Views.Main.GiaoViec
{
    public partial class GiaoViec_TT_List : ContentPage
    {
        private View CreateAttachmentItem()
        {
            var stack = new StackLayout();
            stack.Children.Add(CreateAttachmentGrid());
            return stack;
        }

        private View CreateAttachmentGrid()
        {
            var grid = new Grid();
            grid.Margin = new Thickness(10, 0, 0, 0);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Label();
            icon.Text = "attach_file";
            icon.TextColor = Color.Gray;
            icon.FontSize = 18;
            icon.VerticalOptions = LayoutOptions.Center;
            // If neither resource dictionary has the key, the cast yields null and the label keeps
            // its default font.
            icon.FontFamily = (string)FindResource("MaterialIcons");
            grid.Children.Add(icon);

            var name = new Label();
            name.SetValue(Grid.ColumnProperty, 1);
            name.SetBinding(Label.TextProperty, "name");

            var tap = new TapGestureRecognizer();
            // Sourced from listGiaoViec because the row's own binding context is the attachment
            // item, which lacks this command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
            // The "." path passes the tapped attachment item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            name.GestureRecognizers.Add(tap);
            grid.Children.Add(name);

            return grid;
        }

        private object FindResource(string key)
        {
            // Page resources are checked first, so they take precedence over application-wide
            // entries with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

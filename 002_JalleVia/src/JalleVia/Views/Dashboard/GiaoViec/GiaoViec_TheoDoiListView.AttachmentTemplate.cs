/*
 * Builds in code the item template for attachment rows, where each row shows a paperclip glyph
 * beside the item's name. Tapping the name runs the TapTinDinhKiem command with the tapped item.
 * The glyph font is looked up first in the page's resources, then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecTheoDoiListView : ContentPage
    {
        private DataTemplate CreateAttachmentTemplate()
        {
            // The factory runs once per created row, so each row gets its own views and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // `as string` gives a null font family when the key is missing or isn't a string.
                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindResource("MaterialIcons") as string
                };
                grid.Children.Add(icon);

                var fileName = new Label();
                Grid.SetColumn(fileName, 1);
                fileName.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The source is listGiaoViec because the row's own BindingContext is the
                // attachment item, not the view model that holds the command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // Binding "." passes the attachment item itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                fileName.GestureRecognizers.Add(tap);
                grid.Children.Add(fileName);

                var layout = new StackLayout();
                layout.Children.Add(grid);
                return layout;
            });
        }

        /// <summary>
        /// Page resources take precedence over application resources, and null comes back when
        /// neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

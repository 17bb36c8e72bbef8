/*
 * Builds the item template for a list of file attachments. Each item shows a gray attachment icon
 * from the MaterialIcons font beside the item's name. Tapping the name runs the TapTinDinhKiem
 * command on listGiaoViec's binding context.
 */
using JalleVia.InfiniteScrolling;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_CV_ListView : ContentPage
    {
        private DataTemplate CreateAttachmentTemplate()
        {
            // The factory runs once per displayed item, so each item gets its own grid, labels and
            // tap recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                // The icon sits in a fixed 14-unit column, and the name fills the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = Application.Current.Resources["MaterialIcons"] as string
                };
                grid.Children.Add(icon);

                var fileName = new Label();
                Grid.SetColumn(fileName, 1);
                fileName.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The item's BindingContext is the attachment itself, so the command is found
                // through listGiaoViec's context.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // The "." path passes the whole tapped attachment object as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                fileName.GestureRecognizers.Add(tap);
                grid.Children.Add(fileName);

                var layout = new StackLayout();
                layout.Children.Add(grid);
                return layout;
            });
        }
    }
}

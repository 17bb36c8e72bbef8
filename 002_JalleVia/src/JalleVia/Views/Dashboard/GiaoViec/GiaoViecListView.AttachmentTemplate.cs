/*
 * Builds the row template for a list of attachments. Each row is a stack holding a two-column
 * grid: a gray icon glyph in a fixed 14-unit column, then the item's name filling the rest.
 * Tapping the name runs a command found on the list's binding context and passes the tapped item.
 */
namespace JalleVia.Views.Dashboard.GiaoViec {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class GiaoViecListView : Xamarin.Forms.ContentPage {
        
        private Xamarin.Forms.DataTemplate CreateTinDinhKemTemplate() {
            // The factory runs once per realized row, so each row gets its own views and tap
            // recognizer.
            return new Xamarin.Forms.DataTemplate(() => {
                Xamarin.Forms.StackLayout itemLayout = new Xamarin.Forms.StackLayout();
                Xamarin.Forms.Grid itemGrid = new Xamarin.Forms.Grid();
                itemGrid.Margin = new Xamarin.Forms.Thickness(10, 0, 0, 0);
                itemGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = new Xamarin.Forms.GridLength(14) });
                itemGrid.ColumnDefinitions.Add(new Xamarin.Forms.ColumnDefinition { Width = Xamarin.Forms.GridLength.Star });

                Xamarin.Forms.Label iconLabel = new Xamarin.Forms.Label();
                iconLabel.Text = "attach_file";
                iconLabel.TextColor = Xamarin.Forms.Color.Gray;
                iconLabel.FontSize = 18;
                iconLabel.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
                object iconFont;
                // Page resources are checked before application resources; if neither has the key,
                // iconFont stays null and the label keeps the default font.
                if (!Resources.TryGetValue("MaterialIcons", out iconFont)) {
                    Xamarin.Forms.Application.Current.Resources.TryGetValue("MaterialIcons", out iconFont);
                }
                iconLabel.FontFamily = (string)iconFont;
                itemGrid.Children.Add(iconLabel);

                Xamarin.Forms.Label nameLabel = new Xamarin.Forms.Label();
                Xamarin.Forms.Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding("name"));
                Xamarin.Forms.TapGestureRecognizer tapRecognizer = new Xamarin.Forms.TapGestureRecognizer();
                // The source is listGiaoViec, not the row, because the row's binding context is
                // the attachment item, which has no command.
                tapRecognizer.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandProperty, new Xamarin.Forms.Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // "." binds the whole item as the command parameter.
                tapRecognizer.SetBinding(Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new Xamarin.Forms.Binding("."));
                nameLabel.GestureRecognizers.Add(tapRecognizer);
                itemGrid.Children.Add(nameLabel);

                itemLayout.Children.Add(itemGrid);
                return itemLayout;
            });
        }
    }
}

/*
 * Builds the page from its XAML and gives it a blank back-button title. It also builds a row
 * template for attachment items, with a fixed 14-unit icon column and a name column. Tapping a
 * name runs a command taken from the list's binding context, with the row's item as the parameter.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TP_ListView : ContentPage
    {
        public GiaoViec_TP_ListView()
        {
            InitializeComponent();
            // An empty string makes the back button that returns to this page show no text.
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private DataTemplate CreateAttachmentItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                object fontFamily;
                // The page's own resources are checked before the application's; if neither holds
                // the key, fontFamily stays null and the label falls back to the default font.
                if (!Resources.TryGetValue("MaterialIcons", out fontFamily) && Application.Current != null)
                    Application.Current.Resources.TryGetValue("MaterialIcons", out fontFamily);

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = fontFamily as string
                };
                grid.Children.Add(icon);

                var nameLabel = new Label();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // Binding to listGiaoViec reaches the list's context, since each row's own context
                // is its item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // "." binds to the whole row item, so the command receives that item.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                nameLabel.GestureRecognizers.Add(tap);
                grid.Children.Add(nameLabel);

                return grid;
            });
        }
    }
}

/*
 * Builds, in code, the row template for a unit list: a four-column grid with an icon, the unit
 * name and two count buttons. The buttons take their commands from the BindingContext of
 * dashboardlst, while their text and command parameter come from the row's own item. FindResource
 * supplies fonts, sizes and colours, looking in the page's resources first and then in the
 * application's.
 */
using Acr.UserDialogs;
using JalleVia.Converters;
using JalleVia.ModelsDashBoard;
using JalleVia.ViewModels;
using JalleVia.ViewModels.Main;
using Plugin.FirebasePushNotification;
using Prism.Events;
using Prism.Navigation;
using Prism.Unity;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        // Row template for a unit: arrow icon, unit name, overdue count and in-time count.
        private DataTemplate CreateDonViItemTemplate()
        {
            // The factory lambda runs once for each row the list creates, so every row gets its
            // own controls, and the resource lookups happen then.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0
                };
                // Columns are 30 for the icon, star for the name, and 65 for each count. On a
                // 360-wide row the name gets about 360-30-65-65=200, less column spacing.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });

                var arrowLabel = new Label
                {
                    Text = "keyboard_arrow_right",
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = (string)FindResource("MaterialIcons"),
                    FontSize = 30d,
                    TextColor = Color.CadetBlue
                };
                // No column is set, so the icon stays in column 0.
                grid.Children.Add(arrowLabel);

                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, new Binding("TenDonVi"));
                grid.Children.Add(nameLabel);

                var quaHanButton = new Button
                {
                    Padding = new Thickness(0),
                    FontSize = (double)FindResource("SizeTitle"),
                    TextColor = (Color)FindResource("ColorRed"),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                };
                Grid.SetColumn(quaHanButton, 2);
                // A row's BindingContext is its item, so the command is read from the list's
                // context instead; "." passes the whole row item as the parameter.
                quaHanButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoDanhSach_PACHLQuaHan", source: dashboardlst));
                quaHanButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                quaHanButton.SetBinding(Button.TextProperty, new Binding("IntQuaHan"));
                grid.Children.Add(quaHanButton);

                var conHanButton = new Button
                {
                    TextColor = (Color)FindResource("ColorBlue"),
                    Padding = new Thickness(0),
                    FontSize = (double)FindResource("SizeTitle"),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                };
                Grid.SetColumn(conHanButton, 3);
                // This mirrors the overdue button but uses the in-time command and count in column
                // 3.
                conHanButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoDanhSach_PACHLConHan", source: dashboardlst));
                conHanButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                conHanButton.SetBinding(Button.TextProperty, new Binding("IntConHan"));
                grid.Children.Add(conHanButton);

                return grid;
            });
        }

        /// <summary>
        /// Returns the page-level value when the page has one. Otherwise it uses the application
        /// dictionary, whose indexer throws if the key is absent there too.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}

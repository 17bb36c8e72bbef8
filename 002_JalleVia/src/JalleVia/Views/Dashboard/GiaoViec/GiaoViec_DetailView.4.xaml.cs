/*
 * Builds a code-defined row template for attachment items, where each row shows an icon glyph
 * beside the item's name. Tapping the name runs a command taken from listQuaTrinh's binding
 * context and passes it the tapped item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_DetailView : ContentPage
    {
        public GiaoViec_DetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataTemplate's factory runs once per displayed item, so each row gets its own views.
        /// Bound items are expected to expose a "name" property.
        /// </summary>
        private DataTemplate CreateAttachmentTemplate()
        {
            return new DataTemplate(() =>
            {
                var container = new StackLayout();

                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                // A fixed 14-unit column holds the icon, and the star column gives the name all
                // the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center
                };
                // The font is looked up through the "MaterialIcons" resource key, so the text
                // shows as a glyph only when that resource exists.
                icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                grid.Children.Add(icon);

                var nameLabel = new Label();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, new Binding("name"));

                var tap = new TapGestureRecognizer();
                // A row's binding context is the item itself, so the command is read from
                // listQuaTrinh's BindingContext.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: listQuaTrinh));
                // The "." path passes the whole tapped item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                nameLabel.GestureRecognizers.Add(tap);

                grid.Children.Add(nameLabel);
                container.Children.Add(grid);

                return container;
            });
        }
    }
}

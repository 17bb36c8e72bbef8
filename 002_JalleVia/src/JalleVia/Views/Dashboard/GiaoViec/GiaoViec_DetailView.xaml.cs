/*
 * Builds the detail page and gives the two bindable layouts, fileGiaoViec and fileBaoCao, item
 * templates made in code. Each item shows an attach_file glyph beside its bound "name", and
 * tapping the name runs a command found on listGiaoViec's binding context, passing in the tapped
 * item.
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
            // This must follow InitializeComponent, which creates the named layouts; each call
            // builds its own template.
            BindableLayout.SetItemTemplate(fileGiaoViec, CreateAttachmentTemplate());
            BindableLayout.SetItemTemplate(fileBaoCao, CreateAttachmentTemplate());
        }

        private DataTemplate CreateAttachmentTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                // A fixed 14-unit icon column, with the name taking the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                object iconFont;
                // Page resources are checked before application resources; if neither holds the
                // key, iconFont stays null and the label keeps its default font.
                if (!Resources.TryGetValue("MaterialIcons", out iconFont) && Application.Current != null)
                {
                    Application.Current.Resources.TryGetValue("MaterialIcons", out iconFont);
                }

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = iconFont as string
                };
                grid.Children.Add(icon);

                var fileName = new Label();
                // The icon has no column set, so it stays in column 0.
                Grid.SetColumn(fileName, 1);
                fileName.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // The "." path passes the attachment item itself as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                fileName.GestureRecognizers.Add(tap);

                grid.Children.Add(fileName);
                return grid;
            });
        }
    }
}

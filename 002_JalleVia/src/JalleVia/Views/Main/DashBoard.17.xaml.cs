/*
 * Builds the dashboard page and two helpers that assemble list cells in code instead of XAML,
 * taking their styles, colour and item template from resources found by a page-then-application
 * lookup. The first cell is a tappable card whose command comes from dashboardlst's binding
 * context and whose big number binds to Tong. The second cell lists the items bound to lstHaiLong
 * through a resource template selector.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        public DashBoard()
        {
            InitializeComponent();
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page resources are checked first, so a key defined both here and in the application
            // resolves to the page's value; when neither holds the key the method returns null.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private ViewCell LoadLandRecordsCell()
        {
            var cell = new ViewCell();

            var frame = new Frame
            {
                Style = (Style)FindStaticResource("FrameDashboardModule")
            };
            var tapGesture = new TapGestureRecognizer();
            // The binding source is dashboardlst, so the command is read from that control's
            // BindingContext rather than from the cell's own item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoTkDatDai", source: dashboardlst));
            frame.GestureRecognizers.Add(tapGesture);

            var grid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 8, 0, 0)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var title = new Label
            {
                Text = "HỒ SƠ ĐẤT ĐAI QUẬN 9",
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindStaticResource("LabelTitleDashboardModule")
            };
            grid.Children.Add(title);

            var content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10),
                Spacing = 0
            };
            // Moves the stack into the second auto row; the title stays in row 0 by default.
            Grid.SetRow(content, 1);

            content.Children.Add(new Image
            {
                Source = "ic_ThongKe.png",
                WidthRequest = 40,
                HeightRequest = 40,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            });
            content.Children.Add(new Label
            {
                Text = "Đang xử lý",
                VerticalOptions = LayoutOptions.Center
            });

            var total = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 46,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Color)FindStaticResource("ColorPrimary")
            };
            // The format adds group separators and up to three optional decimals, so a Tong of
            // 1234567.5 shows as "1,234,567.5" and 12 shows as "12", with separators following the
            // current culture.
            total.SetBinding(Label.TextProperty, new Binding("Tong", stringFormat: "{0:#,##0.###}"));
            content.Children.Add(total);

            grid.Children.Add(content);
            frame.Content = grid;
            cell.View = frame;
            return cell;
        }

        private ViewCell LoadSatisfactionCell()
        {
            var cell = new ViewCell();
            var grid = new Grid();

            var list = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The path resolves against the cell's inherited binding context.
            list.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("lstHaiLong"));
            // The value from FindStaticResource is passed as it is, so a missing key leaves the
            // layout with a null selector.
            list.SetValue(BindableLayout.ItemTemplateSelectorProperty, FindStaticResource("haiLongDataTemplate"));

            grid.Children.Add(list);
            cell.View = grid;
            return cell;
        }
    }
}

/*
 * Dashboard page that creates its own view model as the binding context and asks it to refresh
 * every time the page appears. It also sizes two named controls from the page height. It builds a
 * reminder row template in code, looking up the font, color and style by key first in the page's
 * resources and then in the application's. Tapping a row sends the row's item to a command on the
 * list's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.ViewModels;
using JalleVia.Models;
using JalleVia.Helpers;
using JalleVia.Resx;
using JalleVia.Services;
namespace JalleVia.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard_MainView : ContentPage
    {
        public DashboardViewModel dbViewModel;
        private DataSyncModel _nhacNho;
        public Dashboard_MainView()
        {
            InitializeComponent();
            // One view model per page instance; the XAML bindings read from it once it is set as
            // the binding context below.
            dbViewModel = new DashboardViewModel();

            this.BindingContext = dbViewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first, so the data reloads whenever the user
            // returns to this page.
            dbViewModel.RefreshCommand.Execute(null);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Heights follow the page height minus fixed margins, e.g. a height of 800 gives 500
            // here and 650 below.
            csel_nhacviec.HeightRequest = height - 300;
            csel_DanhSachNhacViec.HeightRequest = height - 150;
            
        }

        /// <summary>
        /// Returns null when neither dictionary holds the key, so callers must tolerate a missing
        /// resource.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private DataTemplate CreateNhacViecItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0)
                };

                var tapGesture = new TapGestureRecognizer();
                // A row's own binding context is its data item, so the command is read from the
                // list's binding context instead.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.XemThemCommand_NhacViec", source: csel_DanhSachNhacViec));
                // The "." path passes the tapped row's item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(tapGesture);

                var headerGrid = new Grid();
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var iconLabel = new Label
                {
                    Text = "today",
                    FontFamily = (string)FindResource("MaterialIcons"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                var iconColor = FindResource("ColorBlue");
                // The color is applied only when the resource is really a Color; otherwise the
                // label keeps its default text color.
                if (iconColor is Color)
                    iconLabel.TextColor = (Color)iconColor;
                headerGrid.Children.Add(iconLabel);

                var dateLabel = new Label
                {
                    Style = FindResource("LabelBold") as Style,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Places the date in the second column, beside the icon.
                Grid.SetColumn(dateLabel, 1);
                dateLabel.SetBinding(Label.TextProperty, "NgayNhacNhoStr");
                headerGrid.Children.Add(dateLabel);

                itemLayout.Children.Add(headerGrid);

                // Long content is cut to a single line ending in an ellipsis.
                var contentLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1
                };
                contentLabel.SetBinding(Label.TextProperty, "NoiDung");
                itemLayout.Children.Add(contentLabel);

                return itemLayout;
            });
        }
    }
}

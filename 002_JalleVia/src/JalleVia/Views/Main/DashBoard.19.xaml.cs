/*
 * Builds the dashboard page and, in code, a data template for the "HỒ SƠ, CÔNG VIỆC" module card.
 * Each cell the template creates is a styled frame holding a two-row grid. The top row stacks a
 * background image under a header with a title and three column captions. The bottom row is a
 * bindable stack filled from the cell's `lsthsCongViec` collection. Styles and the icon font are
 * looked up through `FindStaticResource`, which checks page resources before application
 * resources.
 */
using JalleVia.Controls;
using JalleVia.CustomLayout;
using JalleVia.CustomLayout.Cards;
using JalleVia.ModelView.Main;
using JalleVia.ModelView.Main.PanCardView;
using Prism.Navigation;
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

        /// <summary>
        /// Resolves a resource key the way a XAML static lookup would: the page dictionary is tried
        /// first, so a page-level entry shadows an application-level one with the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // When the key is in neither dictionary, the failure comes from the application
            // dictionary's indexer, not from this method.
            return Application.Current.Resources[key];
        }

        private DataTemplate CreateCongViecTemplate()
        {
            // The factory runs once for each cell created, so every cell gets its own controls and
            // repeats the resource lookups.
            return new DataTemplate(() =>
            {
                var frame = new MaterialFrame
                {
                    Style = (Style)FindStaticResource("FrameDashboardModule")
                };

                var content = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                // There is one column, with row 0 sized to the header and row 1 taking the
                // remaining height for the item list.
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var background = new Image
                {
                    Source = "bg_CongViec.png",
                    Aspect = Aspect.AspectFill
                };
                // On tablets the background image asks for a fixed height of 30. Elsewhere it
                // sizes from its source image under AspectFill.
                if (Device.Idiom == TargetIdiom.Tablet)
                    background.HeightRequest = 30;
                // No row or column is set, so the image sits in row 0 and the header added later
                // covers it.
                content.Children.Add(background);

                var header = new Grid
                {
                    RowSpacing = 0,
                    Padding = new Thickness(8, 5)
                };
                // The widths split 2:1:1:1. For example, a 500-wide header minus 16 of horizontal
                // padding leaves 484, giving 242 for column 0 and about 80.7 for each caption
                // column.
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var titleGrid = new Grid();
                // The title row spans all four columns, so the icon and title are not limited by
                // the caption column widths.
                Grid.SetColumnSpan(titleGrid, 4);
                // The Auto column fits the icon's requested width of 28, and the title fills the
                // rest.
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "widgets",
                    FontFamily = (string)FindStaticResource("MaterialIcons"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    FontSize = 24,
                    Opacity = 0.4,
                    WidthRequest = 28
                };
                titleGrid.Children.Add(icon);

                var title = new Label
                {
                    Text = "HỒ SƠ, CÔNG VIỆC",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0),
                    Style = (Style)FindStaticResource("ModuleTitle")
                };
                Grid.SetColumn(title, 1);
                titleGrid.Children.Add(title);

                header.Children.Add(titleGrid);

                var processing = new Label
                {
                    Text = "Đang XL ",
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = 12,
                    Opacity = 0.5
                };
                // Column 0 of row 1 stays empty, so the three captions sit right-aligned over
                // columns 1 to 3.
                Grid.SetColumn(processing, 1);
                Grid.SetRow(processing, 1);
                header.Children.Add(processing);

                var onTime = new Label
                {
                    Text = "Còn hạn",
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = 12,
                    Opacity = 0.5
                };
                Grid.SetColumn(onTime, 2);
                Grid.SetRow(onTime, 1);
                header.Children.Add(onTime);

                var overdue = new Label
                {
                    Text = "Quá hạn",
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = 12,
                    Opacity = 0.5
                };
                Grid.SetColumn(overdue, 3);
                Grid.SetRow(overdue, 1);
                header.Children.Add(overdue);

                content.Children.Add(header);

                var items = new StackLayout();
                // The path is resolved against the cell's binding context, so each item shown by
                // the template supplies its own collection.
                items.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("lsthsCongViec"));
                Grid.SetRow(items, 1);
                // The stack creates one child from this item template for each element in the
                // bound collection.
                BindableLayout.SetItemTemplate(items, CreateCongViecItemTemplate());
                content.Children.Add(items);

                frame.Content = content;

                // Wrapping the frame in a ViewCell lets the template serve list-style controls
                // that expect cells rather than bare views.
                return new ViewCell { View = frame };
            });
        }
    }
}

/*
 * Builds the item template for the list lstView in code rather than in XAML. Each row shows a
 * circular cached avatar, a bold name, a red icon visible only when the item's isCreate is true, a
 * grey second line bound to TenChucVu, and a thin divider. Tapping a row runs ItemTappedCommand
 * from the list's BindingContext and passes the row's own item. InitializeComponent has to run
 * first so that lstView exists when the template is assigned.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatLichSuView : ContentPage
    {
        public ChatLichSuView()
        {
            InitializeComponent();
            lstView.ItemTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid();
                TapGestureRecognizer tap = new TapGestureRecognizer();
                // Each cell's BindingContext is its item, so the command is found by binding
                // through lstView to the view model behind the list.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemTappedCommand", source: lstView));
                // "." passes the whole bound item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);
                // The 50-unit first column holds the avatar, and the star column gives the text
                // the rest of the width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Row 0 is the 70-unit content row, and row 1 is a 1-unit strip for the divider.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                CachedImage avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    DownsampleToViewSize = true,
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                };
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("Avatar"));
                // Both placeholders use profile.png, so an avatar that is still loading or has
                // failed looks the same.
                avatar.LoadingPlaceholder = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("profile.png") as ImageSource;
                avatar.ErrorPlaceholder = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("profile.png") as ImageSource;
                // The image is cropped to a circle with a 3-unit white border.
                avatar.Transformations.Add(new CircleTransformation()
                {
                    BorderSize = 3,
                    BorderHexColor = "#FFFFFF",
                });
                grid.Children.Add(avatar, 0, 0);

                StackLayout stack2 = new StackLayout
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                grid.Children.Add(stack2, 1, 0);
                Grid content = new Grid();
                // In this inner grid the name takes the star column and the icon the auto column
                // of row 0, so the icon stays at the right edge.
                content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });


                Label ten = new Label { FontAttributes = FontAttributes.Bold };
                // A dynamic resource lets the colour follow runtime changes to "ColorBlack".
                ten.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                ten.SetBinding(Label.TextProperty, new Binding("FullName"));

                content.Children.Add(ten, 0, 0);
                // The ResourceDictionary indexer throws if "Themify" or "LabelBold" is missing
                // from the application resources when a row is built.
                Label icon = new Label { FontFamily = (string)Application.Current.Resources["Themify"], Text = "\uE631", FontSize = 20, Style = (Style)Application.Current.Resources["LabelBold"] };
                icon.SetDynamicResource(Label.TextColorProperty, "ColorRed");
                icon.SetBinding(VisualElement.IsVisibleProperty, new Binding("isCreate"));
                content.Children.Add(icon, 1, 0);

                Label MoTa = new Label { TextColor = Color.FromRgb(139, 139, 139) };
                MoTa.SetBinding(Label.TextProperty, new Binding("TenChucVu"));
                content.Children.Add(MoTa, 0, 1);
                // The description spans both columns, so it can also use the width below the icon.
                Grid.SetColumnSpan(MoTa, 2);
                stack2.Children.Add(content);
                BoxView line = new BoxView { BackgroundColor = Color.FromRgb(216, 212, 212) };
                grid.Children.Add(line, 0, 1);
                // The divider spans both columns, so it runs under the avatar and the text.
                Grid.SetColumnSpan(line, 2);
                // The template runs once per created cell, so each cell gets its own views and
                // gesture recognizer.
                return new ViewCell { View = grid };
            });

        }
    }
}

/*
 * Builds the view tree for one dashboard list row: a grid with a wide name column, three narrow
 * count columns and a thin separator line underneath. Each label binds to a property of the row's
 * own binding context, so the template only works for items exposing tenModule, tong, conHan,
 * quaHan and donviID. Tapping anywhere on the row runs the GoChiTieuByDonVi command from the
 * binding context of listChiTieu, not from the row, and passes the row's donviID. Colors and font
 * size are read from application resources when the template is built, so those keys must already
 * be registered by then.
 */
using Xamarin.Forms;
using Xamarin.Forms.Markup;

namespace JalleVia.Views.Dashboard
{
    public partial class Dashboard_MainView : ContentPage
    {
        // ================ Datatemplate Dashboard Label Header ==============
        private object LoadDataTemplate()
        {
            // Star widths 2:1:1:1 give the name column two fifths of the row and each count column
            // one fifth; on a 500-unit-wide row that is 200, 100, 100 and 100. Row 0 is fixed at
            // 50 units and row 1 sizes to its content.
            return new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength (50)},
                    new RowDefinition {Height = GridLength.Auto}
                },
                Children =
                {
                    {new StackLayout {
                        // With no Row or Column set, the icon and module name land in row 0,
                        // column 0.
                        Orientation = StackOrientation.Horizontal,
                        Children = {
                            new Image { Source = "ChiTieuHuyenXa.png",
                                HeightRequest = 32,
                                WidthRequest = 32,
                                VerticalOptions = LayoutOptions.CenterAndExpand
                            },
                            new Label
                            {
                                VerticalTextAlignment = TextAlignment.Center
                            }.Bind(Label.TextProperty, "tenModule")
                        }
                    } },
                    {new Label {
                        // The three count labels differ only in color, bound property and column;
                        // the casts require each resource to hold a Color and a double.
                        TextColor =(Color) Application.Current.Resources["ColorGreen"],
                        FontSize = (double) Application.Current.Resources["SizeTitle_DB"],
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    }.Bind(Label.TextProperty, "tong").Column(1)} ,
                    {new Label {
                        // Count bound to conHan in column 2.
                        TextColor =(Color) Application.Current.Resources["ColorPrimaryHome"],
                        FontSize = (double) Application.Current.Resources["SizeTitle_DB"],
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    }.Bind(Label.TextProperty,"conHan").Column(2) },
                    { new Label {
                        // Count bound to quaHan in column 3.
                        TextColor =(Color) Application.Current.Resources["ColorRed"],
                        FontSize = (double) Application.Current.Resources["SizeTitle_DB"],
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand
                    }.Bind(Label.TextProperty,"quaHan").Column(3) },
                    { new BoxView
                    {
                        // The separator spans all four columns on row 1, and that Auto row takes
                        // its 1-unit height.
                        HeightRequest = 1,
                        BackgroundColor = (Color) Application.Current.Resources["BorderBottom"],
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    }.Row(1).Column(0).ColumnSpan(4)}
                },
                GestureRecognizers =
                {
                    new Xamarin.Forms.TapGestureRecognizer()
                    .Bind(
                        Xamarin.Forms.TapGestureRecognizer.CommandProperty,
                        "BindingContext.GoChiTieuByDonVi",
                        source: this.listChiTieu
                    )
                    .Bind (
                        Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty,
                        "donviID"
                    )
                }
            };
        }

    }
}

/*
 * Builds in code the row view for the dashboard's ISO list. Each row is a grid with an icon and
 * name on the left, three count labels, and a thin divider row below. Labels bind to the row
 * item's own properties, but the tap command is resolved through listIso's binding context. Colors
 * and font size come from application resources, so those keys must exist or the lookup fails.
 */
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard
{
    public partial class Dashboard_MainView : ContentPage
    {
        /// <summary>
        /// Each call builds a new, independent view tree; nothing is cached or shared between rows.
        /// </summary>
        private object LoadIsoItemTemplate()
        {
            Grid grd = new Grid();
            grd.RowSpacing = 0;
            grd.VerticalOptions = LayoutOptions.CenterAndExpand;
            // Star widths 2:1:1:1 give the name column 40% and each count 20%; for example, a
            // 300-unit row gives 120, 60, 60 and 60.
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Row 0 holds the content at a fixed 50 units high; row 1 is one unit high and holds
            // only the divider.
            grd.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
            grd.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });

            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            // Setting the source to listIso resolves this path against the list's context rather
            // than the row item, so every row uses the same GoCapIso command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoCapIso", source: listIso));
            // This binds to the row item, so the command receives that item's cap value.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "cap");
            grd.GestureRecognizers.Add(tapGesture);

            StackLayout stkPre = new StackLayout();
            stkPre.Orientation = StackOrientation.Horizontal;
            stkPre.VerticalOptions = LayoutOptions.CenterAndExpand;
            Image imgPre = new Image { Source = "ic_HoSoHanhChinh.png", HeightRequest = 32, WidthRequest = 32, VerticalOptions = LayoutOptions.CenterAndExpand };
            stkPre.Children.Add(imgPre);
            Label pre = new Label();
            pre.SetBinding(Label.TextProperty, "tenCap");
            pre.VerticalTextAlignment = TextAlignment.Center;
            stkPre.Children.Add(pre);
            // Without an explicit row or column the stack defaults to row 0, column 0.
            grd.Children.Add(stkPre);

            //Tồn đọng
            Label tongSoTD = new Label();
            tongSoTD.SetBinding(Label.TextProperty, "tongSo");
            Grid.SetColumn(tongSoTD, 1);
            tongSoTD.TextColor = (Color)Application.Current.Resources["ColorGreen"];
            tongSoTD.FontSize = (double)Application.Current.Resources["SizeTitle_DB"];
            tongSoTD.VerticalOptions = LayoutOptions.CenterAndExpand;
            tongSoTD.HorizontalOptions = LayoutOptions.EndAndExpand;
            grd.Children.Add(tongSoTD);

            //Trong hạn
            Label tongTrongHan = new Label();
            tongTrongHan.SetBinding(Label.TextProperty, "conHan");
            Grid.SetColumn(tongTrongHan, 2);
            tongTrongHan.TextColor = (Color)Application.Current.Resources["ColorPrimaryHome"];
            tongTrongHan.FontSize = (double)Application.Current.Resources["SizeTitle_DB"];
            tongTrongHan.VerticalOptions = LayoutOptions.CenterAndExpand;
            tongTrongHan.HorizontalOptions = LayoutOptions.EndAndExpand;
            grd.Children.Add(tongTrongHan);

            //Quá hạn
            Label tongQuaHan = new Label();
            tongQuaHan.SetBinding(Label.TextProperty, "quaHan");
            Grid.SetColumn(tongQuaHan, 3);
            tongQuaHan.TextColor = (Color)Application.Current.Resources["ColorRed"];
            tongQuaHan.FontSize = (double)Application.Current.Resources["SizeTitle_DB"];
            tongQuaHan.VerticalOptions = LayoutOptions.CenterAndExpand;
            tongQuaHan.HorizontalOptions = LayoutOptions.EndAndExpand;
            grd.Children.Add(tongQuaHan);

            BoxView borderBottom = new BoxView { BackgroundColor = (Color)Application.Current.Resources["BorderBottom"], HorizontalOptions = LayoutOptions.FillAndExpand };
            // This overload places the divider at column 0, row 1, and the span stretches it
            // across all four columns.
            grd.Children.Add(borderBottom, 0, 1);
            Grid.SetColumnSpan(borderBottom, 4);

            return grd;
        }
    }
}

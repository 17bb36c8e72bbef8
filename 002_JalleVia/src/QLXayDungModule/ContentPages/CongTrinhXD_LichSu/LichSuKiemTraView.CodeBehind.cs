/*
 * Code-behind for a page that lists inspection history and shows the details of a tapped
 * inspection in an overlay. A tap reveals the filter container and the overlay, scales the overlay
 * in, then asks the view model to load details by violation and inspection IDs. The close handlers
 * reverse this, and one also hides the file list. File rows are built in code by LoadDataTemplate.
 */
using QLXayDungModule.Utils;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    public partial class LichSuKiemTraView : ContentPage
    {
        public LichSuKiemTraView()
        {
            InitializeComponent();
            // Set after InitializeComponent, since lstFileBB exists only once the XAML is loaded.
            BindableLayout.SetItemTemplate(lstFileBB, new DataTemplate(LoadDataTemplate));
        }

        /// <summary>Opens the tapped inspection's details over the list.</summary>
        async void ItemKiemTra_Tapped(object sender, System.EventArgs e)
        {
            // A null or differently typed parameter ends the handler, so nothing opens.
            if (!(((TappedEventArgs)e).Parameter is ShareXayDung.Models.LichSuCongTrinh_GetLichSuKiemTra_Result item)) return;
            stackContainFilter.IsVisible = true;
            thongTinKiemTraView.IsVisible = true;
            await thongTinKiemTraView.ScaleTo(1, 250);
            // Runs only after the 250 ms scale-in finishes, so details load once the overlay is
            // fully shown.
            await ((LichSuKiemTraViewModel)BindingContext).InitChiTietKiemTra(item.ViPhamID, item.ThongTinKiemTraID);
        }

        async void TappedClose_TappedView(object sender, System.EventArgs e)
        {
            await thongTinKiemTraView.ScaleTo(0, 250);
            // Hiding waits for the scale-out, so the shrink animation stays visible.
            thongTinKiemTraView.IsVisible = false;
            stackContainFilter.IsVisible = false;
        }

        void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            // Not awaited: _lstFile hides at once while the close animation is still running.
            TappedClose_TappedView(sender, e);
            _lstFile.IsVisible = false;
        }

        object LoadDataTemplate()
        {
            var tapGesture = new TapGestureRecognizer();
            // The source is the element named contentPage, so the command comes from the page's
            // view model, not from the row item.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(path: "BindingContext.XemTapTinAlfrescoCommand", source: FindByName("contentPage")));
            // The path "." passes the row's own item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(path: "."));

            var fileNameLabel = new Label
            {
                TextDecorations = TextDecorations.Underline,
                TextColor = (Color)Application.Current.Resources["ColorBlue"],
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(fileNameLabel, 1);
            fileNameLabel.SetBinding(Label.TextProperty, new Binding { Path = ".", Converter = new GetFileNameConverter() });

            // Column 0 is a fixed 25 units for the icon, and column 1 takes the remaining width.
            return new Grid
            {
                ColumnDefinitions = {new ColumnDefinition {Width = new GridLength(25)}, new ColumnDefinition {Width = GridLength.Star}},
                GestureRecognizers =
                {
                   tapGesture
                },
                Children =
                {
                    new Label
                    {
                         // This glyph and the blue colour come from application resources, which
                         // must define MaterialIcons and ColorBlue.
                         Text= "\uE226",
                         FontFamily = (string)Application.Current.Resources["MaterialIcons"],
                         FontSize = 20,
                         VerticalTextAlignment= TextAlignment.Center
                    },
                    fileNameLabel
                }
            };
        }
    }
}

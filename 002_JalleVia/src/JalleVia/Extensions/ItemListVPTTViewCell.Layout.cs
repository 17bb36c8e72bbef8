/*
 * Builds the cell's view tree in code: a framed grid holding the thumbnail, location, violation
 * type, time, three tappable file rows, hidden transfer, response and complaint sections, and a
 * status bar with three buttons. The thumbnail and the details button share one tap handler.
 */
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace JalleVia.Extensions {

    public partial class ItemListVPTTViewCell : ViewCell {
        private Button btnChat;
        private Button btnChiTiet;
        private Button btnXuLy;
        private Frame frameTinhTrang;
        private Grid gridChuyen;
        private Grid gridPhanHoi;
        private CachedImage imgURL;
        private Label lblBaoCaoSauXL;
        private Label lblNoiDungPA;
        private Label lblSoBB;
        private Label lblSoQD;
        private Label lblTenLoaiVP;
        private Label lblThoiGian;
        private Label lblTinhTrang;
        private Label lblViTri;
        private Label lblfileBB;
        private Label lblfileBCSauXL;
        private Label lblfileQD;
        private Span spanChuyen;
        private Span spanPhanHoi;
        private StackLayout stlNoiDungPA;

        private void InitializeComponent() {
            ResourceDictionary resources = Application.Current.Resources;
            Color buttonTextColor = Color.FromHex("#757575");
            Color buttonBackgroundColor = Color.FromHex("#E0E0E0");

            var rootFrame = new Frame();
            rootFrame.Style = (Style)resources["BoxStyle"];

            var rootGrid = new Grid { RowSpacing = 3d };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 7; row++) {
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            imgURL = new CachedImage {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5d),
                WidthRequest = 120d,
                HeightRequest = 120d,
                CacheType = CacheType.Memory,
                LoadingPlaceholder = ImageSource.FromFile("camera_temp.jpg")
            };
            Grid.SetRowSpan(imgURL, 3);
            var imageTap = new TapGestureRecognizer();
            imageTap.Tapped += btnChiTiet_Clicked;
            imgURL.GestureRecognizers.Add(imageTap);
            rootGrid.Children.Add(imgURL);

            lblViTri = new Label { Margin = new Thickness(0d, 5d, 0d, 0d) };
            Grid.SetColumn(lblViTri, 1);
            lblViTri.Style = (Style)resources["LabelNormal"];
            lblViTri.TextColor = (Color)resources["ColorPrimary"];
            rootGrid.Children.Add(lblViTri);

            lblTenLoaiVP = new Label { Margin = new Thickness(0d, 5d, 0d, 0d) };
            Grid.SetRow(lblTenLoaiVP, 1);
            Grid.SetColumn(lblTenLoaiVP, 1);
            lblTenLoaiVP.Style = (Style)resources["LabelNormal"];
            lblTenLoaiVP.SetDynamicResource(Label.TextColorProperty, "ColorOrange");
            rootGrid.Children.Add(lblTenLoaiVP);

            var timeLayout = new StackLayout { Spacing = 2d, Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(timeLayout, 1);
            Grid.SetRow(timeLayout, 2);
            var timeIcon = new Label {
                Text = "access_time",
                FontFamily = (string)resources["MaterialIcons"],
                Margin = new Thickness(0d),
                TextColor = (Color)resources["ColorGrey"],
                VerticalTextAlignment = TextAlignment.Center
            };
            timeLayout.Children.Add(timeIcon);
            lblThoiGian = new Label { Margin = new Thickness(0d), VerticalTextAlignment = TextAlignment.Center };
            lblThoiGian.Style = (Style)resources["LabelNormal"];
            lblThoiGian.TextColor = (Color)resources["ColorGrey"];
            timeLayout.Children.Add(lblThoiGian);
            rootGrid.Children.Add(timeLayout);

            var fileGrid = new Grid { Margin = new Thickness(0d), Padding = new Thickness(0d), RowSpacing = 0d };
            Grid.SetColumnSpan(fileGrid, 2);
            Grid.SetRow(fileGrid, 3);
            fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            fileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 4; row++) {
                fileGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            lblfileBB = new Label {
                TextColor = (Color)resources["ColorGrey"],
                FontSize = 24d,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)resources["MaterialIcons"]
            };
            lblfileBB.Style = (Style)resources["LabelNormal"];
            var fileBBTap = new TapGestureRecognizer();
            fileBBTap.Tapped += lblSoBB_XemTepTin_Tapped;
            lblfileBB.GestureRecognizers.Add(fileBBTap);
            fileGrid.Children.Add(lblfileBB);

            lblSoBB = new Label { TextColor = Color.Red, FontAttributes = FontAttributes.Bold };
            Grid.SetColumn(lblSoBB, 1);
            lblSoBB.Style = (Style)resources["LabelNormal"];
            var soBBTap = new TapGestureRecognizer();
            soBBTap.Tapped += lblSoBB_XemTepTin_Tapped;
            lblSoBB.GestureRecognizers.Add(soBBTap);
            fileGrid.Children.Add(lblSoBB);

            lblfileQD = new Label {
                TextColor = Color.Gray,
                FontSize = 24d,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)resources["MaterialIcons"]
            };
            Grid.SetRow(lblfileQD, 1);
            lblfileQD.Style = (Style)resources["LabelNormal"];
            var fileQDTap = new TapGestureRecognizer();
            fileQDTap.Tapped += lblSoQD_XemTepTin_Tapped;
            lblfileQD.GestureRecognizers.Add(fileQDTap);
            fileGrid.Children.Add(lblfileQD);

            lblSoQD = new Label { TextColor = Color.Green, FontAttributes = FontAttributes.Bold };
            Grid.SetRow(lblSoQD, 1);
            Grid.SetColumn(lblSoQD, 1);
            lblSoQD.Style = (Style)resources["LabelNormal"];
            var soQDTap = new TapGestureRecognizer();
            soQDTap.Tapped += lblSoQD_XemTepTin_Tapped;
            lblSoQD.GestureRecognizers.Add(soQDTap);
            fileGrid.Children.Add(lblSoQD);

            lblfileBCSauXL = new Label {
                TextColor = Color.Gray,
                FontSize = 24d,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)resources["MaterialIcons"]
            };
            Grid.SetRow(lblfileBCSauXL, 2);
            lblfileBCSauXL.Style = (Style)resources["LabelNormal"];
            var fileBCTap = new TapGestureRecognizer();
            fileBCTap.Tapped += lblBaoCaoSauXL_XemTepTin_Tapped;
            lblfileBCSauXL.GestureRecognizers.Add(fileBCTap);
            fileGrid.Children.Add(lblfileBCSauXL);

            lblBaoCaoSauXL = new Label { TextColor = Color.Purple, FontAttributes = FontAttributes.Bold };
            Grid.SetColumn(lblBaoCaoSauXL, 1);
            Grid.SetRow(lblBaoCaoSauXL, 2);
            lblBaoCaoSauXL.Style = (Style)resources["LabelNormal"];
            var baoCaoTap = new TapGestureRecognizer();
            baoCaoTap.Tapped += lblBaoCaoSauXL_XemTepTin_Tapped;
            lblBaoCaoSauXL.GestureRecognizers.Add(baoCaoTap);
            fileGrid.Children.Add(lblBaoCaoSauXL);
            rootGrid.Children.Add(fileGrid);

            gridChuyen = new Grid { IsVisible = false, Padding = new Thickness(10d, 0d) };
            Grid.SetRow(gridChuyen, 4);
            Grid.SetColumnSpan(gridChuyen, 2);
            var chuyenTitle = new Span { Text = "Thông tin chuyển: " };
            chuyenTitle.Style = (Style)resources["SpanBold"];
            spanChuyen = new Span { TextColor = Color.Purple };
            spanChuyen.Style = (Style)resources["SpanNormal"];
            var chuyenText = new FormattedString();
            chuyenText.Spans.Add(chuyenTitle);
            chuyenText.Spans.Add(spanChuyen);
            gridChuyen.Children.Add(new Label { FormattedText = chuyenText });
            rootGrid.Children.Add(gridChuyen);

            gridPhanHoi = new Grid { IsVisible = false, Padding = new Thickness(10d, 0d) };
            Grid.SetRow(gridPhanHoi, 5);
            Grid.SetColumnSpan(gridPhanHoi, 2);
            var phanHoiTitle = new Span { Text = "Thông tin phản hồi: " };
            phanHoiTitle.Style = (Style)resources["SpanBold"];
            spanPhanHoi = new Span { TextColor = Color.Purple };
            spanPhanHoi.Style = (Style)resources["SpanNormal"];
            var phanHoiText = new FormattedString();
            phanHoiText.Spans.Add(phanHoiTitle);
            phanHoiText.Spans.Add(spanPhanHoi);
            gridPhanHoi.Children.Add(new Label { FormattedText = phanHoiText });
            rootGrid.Children.Add(gridPhanHoi);

            stlNoiDungPA = new StackLayout { Padding = new Thickness(8d), IsVisible = false };
            Grid.SetRow(stlNoiDungPA, 6);
            Grid.SetColumnSpan(stlNoiDungPA, 2);
            var separator = new BoxView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1d,
                BackgroundColor = (Color)resources["BorderBottom"]
            };
            stlNoiDungPA.Children.Add(separator);
            lblNoiDungPA = new Label();
            lblNoiDungPA.Style = (Style)resources["LabelNormal"];
            stlNoiDungPA.Children.Add(lblNoiDungPA);
            rootGrid.Children.Add(stlNoiDungPA);

            frameTinhTrang = new Frame { HasShadow = false, CornerRadius = 0f, Padding = new Thickness(0d) };
            Grid.SetColumnSpan(frameTinhTrang, 2);
            Grid.SetRow(frameTinhTrang, 7);

            var statusGrid = new Grid();
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            lblTinhTrang = new Label { Margin = new Thickness(10d, 0d) };
            lblTinhTrang.Style = (Style)resources["LabelBold"];
            lblTinhTrang.TextColor = Color.White;
            lblTinhTrang.HorizontalOptions = LayoutOptions.StartAndExpand;
            lblTinhTrang.VerticalOptions = LayoutOptions.CenterAndExpand;
            statusGrid.Children.Add(lblTinhTrang);

            btnXuLy = new Button {
                Margin = new Thickness(4d),
                Padding = new Thickness(0d),
                WidthRequest = 45d,
                Text = "\uF2BD",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)resources["IonIcons"],
                FontSize = 24d,
                TextColor = buttonTextColor,
                BorderColor = Color.White,
                BorderWidth = 1d,
                BackgroundColor = buttonBackgroundColor
            };
            Grid.SetColumn(btnXuLy, 1);
            btnXuLy.Clicked += btnXuLy_Clicked;
            statusGrid.Children.Add(btnXuLy);

            btnChat = new Button {
                Margin = new Thickness(4d),
                Padding = new Thickness(0d),
                WidthRequest = 45d,
                Text = "\uF2B6",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)resources["IonIcons"],
                FontSize = 24d,
                TextColor = buttonTextColor,
                BorderColor = Color.White,
                BorderWidth = 1d,
                BackgroundColor = buttonBackgroundColor
            };
            Grid.SetColumn(btnChat, 2);
            btnChat.Clicked += btnChat_Clicked;
            statusGrid.Children.Add(btnChat);

            btnChiTiet = new Button {
                Margin = new Thickness(4d),
                Padding = new Thickness(0d),
                WidthRequest = 45d,
                Text = "\uF378",
                FontFamily = (string)resources["IonIcons"],
                FontSize = 24d,
                TextColor = buttonTextColor,
                BorderColor = Color.White,
                BorderWidth = 1d,
                BackgroundColor = buttonBackgroundColor
            };
            Grid.SetColumn(btnChiTiet, 3);
            btnChiTiet.Clicked += btnChiTiet_Clicked;
            statusGrid.Children.Add(btnChiTiet);

            frameTinhTrang.Content = statusGrid;
            rootGrid.Children.Add(frameTinhTrang);

            rootFrame.Content = rootGrid;
            View = rootFrame;
        }
    }
}

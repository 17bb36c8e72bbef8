/*
 * Builds the detail view in code: a report section and a processing section, each a grid with a
 * white title over a white frame of stacked lines. Most lines are a Label whose bold caption span
 * is followed by a value span kept in a field. Taps on the star row, the thumbnails and the file
 * lines go to their named handlers.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace JalleVia.Extensions
{
    public partial class ChiTietVPTTView : ContentView
    {
        /// <summary>
        /// Made by CreateImage and laid side by side in one horizontal row above the report lines.
        /// </summary>
        private CachedImage imgURL1;
        private CachedImage imgURL2;
        private CachedImage imgURL3;
        private Label lblBaoCaoSauXL;
        private Label lblChuyen;
        private Label lblChuyenQD;
        /// <summary>
        /// Starts with IsVisible false, like lblBaoCaoSauXL, so neither line takes space until it
        /// is made visible.
        /// </summary>
        private Label lblNgayBaoCao;
        private Label lblPhanHoi;
        private Label lblQuanTamIcon;
        private Label lblQuanTamText;
        private Label lblSoBB;
        private Label lblSoQD;
        private Label lblTinhTrang;
        private Label lblXuLyBB;
        private Label lbl_diachi;
        private Label lbl_hanhvi;
        private Label lblnoidung;
        private Label lblthongtin;
        private Grid noiDungXuLy;
        /// <summary>
        /// Bold span with no text here. It leads lblBaoCaoSauXL, which has no fixed caption, so its
        /// text acts as that line's caption.
        /// </summary>
        private Span spanBaoCao;
        private Span spanBaoCaoSauXL;
        private Span spanChuyen;
        private Span spanChuyenQD;
        private Span spanNgayBB;
        private Span spanNgayBaoCao;
        private Span spanNgayQD;
        private Span spanNoiDung;
        private Span spanPhanHoi;
        private Span spanSoBB;
        private Span spanSoQD;
        private Span spanTenLoaiVP;
        private Span spanThoiGian;
        private Span spanThongTin;
        private Span spanViTri;
        private Span spanXuLyBB;
        private StackLayout stackPhanHoi;
        private StackLayout stackSoBB;

        /// <summary>
        /// Built in code; resources "MaterialIcons" and the label and span styles must exist in the
        /// application resources or the casts fail.
        /// </summary>
        private void InitializeComponent()
        {
            string materialIcons = (string)Application.Current.Resources["MaterialIcons"];

            // Report section
            var tieuDePhanAnh = new Label
            {
                Text = "NỘI DUNG PHẢN ÁNH",
                Style = GetStyle("LabelBold"),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent
            };

            lblQuanTamIcon = new Label
            {
                FontSize = 24,
                VerticalOptions = LayoutOptions.Center,
                Text = "star",
                TextColor = Color.White,
                FontFamily = materialIcons
            };
            lblQuanTamText = new Label
            {
                Text = "Quan tâm",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18
            };
            var quanTam = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                Children = { lblQuanTamIcon, lblQuanTamText }
            };
            Grid.SetRow(quanTam, 0);
            Grid.SetColumn(quanTam, 1);
            AddTap(quanTam, QuanTam_Tapped);

            imgURL1 = CreateImage(imgURL1_Tapped);
            imgURL2 = CreateImage(imgURL2_Tapped);
            imgURL3 = CreateImage(imgURL3_Tapped);
            var hinhAnh = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { imgURL1, imgURL2, imgURL3 }
            };

            spanViTri = new Span { TextColor = Color.DodgerBlue, Style = GetStyle("SpanNormal") };
            lbl_diachi = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Địa chỉ: ", Style = GetStyle("SpanBold") },
                        spanViTri
                    }
                }
            };

            spanThoiGian = new Span { Style = GetStyle("SpanNormal"), TextColor = Color.Gray };
            var lblThoiGian = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Ngày/giờ phản ánh: ", Style = GetStyle("SpanBold") },
                        spanThoiGian
                    }
                }
            };

            spanTenLoaiVP = new Span { Style = GetStyle("SpanNormal") };
            spanTenLoaiVP.SetDynamicResource(Span.TextColorProperty, "ColorOrange");
            lbl_hanhvi = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Hành vi vi phạm: ", Style = GetStyle("SpanBold") },
                        spanTenLoaiVP
                    }
                }
            };

            spanThongTin = new Span { Style = GetStyle("SpanNormal") };
            lblthongtin = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Thông tin liên hệ: ", Style = GetStyle("SpanBold") },
                        spanThongTin
                    }
                }
            };

            spanNoiDung = new Span { Style = GetStyle("SpanNormal") };
            lblnoidung = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Nội dung phản ánh: ", Style = GetStyle("SpanBold") },
                        spanNoiDung
                    }
                }
            };

            lblTinhTrang = new Label
            {
                Style = GetStyle("LabelNormal"),
                HorizontalTextAlignment = TextAlignment.End
            };

            var thongTinPhanAnh = new StackLayout
            {
                Children = { lbl_diachi, lblThoiGian, lbl_hanhvi, lblthongtin, lblnoidung, lblTinhTrang }
            };

            var khungPhanAnh = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(8),
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Children = { hinhAnh, thongTinPhanAnh }
                }
            };
            Grid.SetRow(khungPhanAnh, 1);
            Grid.SetColumn(khungPhanAnh, 0);
            Grid.SetColumnSpan(khungPhanAnh, 2);

            var noiDungPhanAnh = new Grid
            {
                RowSpacing = 2,
                Padding = new Thickness(8),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            noiDungPhanAnh.Children.Add(tieuDePhanAnh);
            noiDungPhanAnh.Children.Add(quanTam);
            noiDungPhanAnh.Children.Add(khungPhanAnh);

            // Processing section
            var tieuDeXuLy = new Label
            {
                Text = "NỘI DUNG XỬ LÝ",
                Style = GetStyle("LabelBold"),
                FontSize = 17,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White
            };

            spanChuyen = new Span();
            lblChuyen = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Thông tin chuyển: ", Style = GetStyle("SpanBold") },
                        spanChuyen
                    }
                }
            };

            spanChuyenQD = new Span();
            lblChuyenQD = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Nội dung chuyển: ", Style = GetStyle("SpanBold") },
                        spanChuyenQD
                    }
                }
            };

            spanSoBB = new Span { Style = GetStyle("SpanNormal"), TextColor = Color.Red };
            spanNgayBB = new Span { Style = GetStyle("SpanNormal"), TextColor = Color.Red };
            var iconSoBB = CreateFileIconSpan(materialIcons);
            iconSoBB.Style = GetStyle("SpanNormal");
            lblSoBB = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Số biên bản: ", Style = GetStyle("SpanBold") },
                        spanSoBB,
                        spanNgayBB,
                        iconSoBB
                    }
                }
            };
            AddTap(lblSoBB, lblSoBB_XemTepTin_Tapped);

            spanXuLyBB = new Span();
            lblXuLyBB = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Nội dung xử lý: ", Style = GetStyle("SpanBold") },
                        spanXuLyBB
                    }
                }
            };

            spanNgayBaoCao = new Span { TextColor = Color.Red };
            lblNgayBaoCao = new Label
            {
                IsVisible = false,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Ngày báo cáo: ", Style = GetStyle("SpanBold") },
                        spanNgayBaoCao
                    }
                }
            };

            spanBaoCao = new Span { Style = GetStyle("SpanBold") };
            spanBaoCaoSauXL = new Span();
            lblBaoCaoSauXL = new Label
            {
                IsVisible = false,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        spanBaoCao,
                        spanBaoCaoSauXL,
                        CreateFileIconSpan(materialIcons)
                    }
                }
            };
            AddTap(lblBaoCaoSauXL, lblBaoCaoSauXL_XemTepTin_Tapped);

            spanSoQD = new Span { TextColor = Color.Red };
            spanNgayQD = new Span { TextColor = Color.Red };
            lblSoQD = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Số quyết định: ", Style = GetStyle("SpanBold") },
                        spanSoQD,
                        spanNgayQD,
                        CreateFileIconSpan(materialIcons)
                    }
                }
            };
            AddTap(lblSoQD, lblSoQD_XemTepTin_Tapped);

            spanPhanHoi = new Span();
            lblPhanHoi = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Thông tin phản hồi: ", Style = GetStyle("SpanBold") },
                        spanPhanHoi
                    }
                }
            };
            stackPhanHoi = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { lblPhanHoi }
            };

            stackSoBB = new StackLayout
            {
                Children = { lblSoBB, lblXuLyBB, lblNgayBaoCao, lblBaoCaoSauXL, lblSoQD, stackPhanHoi }
            };

            var khungXuLy = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(8),
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Children = { lblChuyen, lblChuyenQD, stackSoBB }
                }
            };
            Grid.SetRow(khungXuLy, 1);
            Grid.SetColumn(khungXuLy, 0);
            Grid.SetColumnSpan(khungXuLy, 2);

            noiDungXuLy = new Grid
            {
                Padding = new Thickness(8),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            noiDungXuLy.Children.Add(tieuDeXuLy);
            noiDungXuLy.Children.Add(khungXuLy);

            Content = new StackLayout
            {
                Children = { noiDungPhanAnh, noiDungXuLy }
            };
        }

        /// <summary>
        /// Reads only the application's resources, so a style defined on a page or parent view is
        /// not found here.
        /// </summary>
        private static Style GetStyle(string key)
        {
            return (Style)Application.Current.Resources[key];
        }

        /// <summary>
        /// Each call adds a new recognizer, so repeated calls raise the handler repeatedly.
        /// </summary>
        private static void AddTap(View view, EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Fixed 100x100 thumbnails; a failed or missing load shows camera.png instead.
        /// </summary>
        private static CachedImage CreateImage(EventHandler tapped)
        {
            // No Source is set here, so each thumbnail shows nothing until one is assigned.
            var image = new CachedImage
            {
                HeightRequest = 100,
                WidthRequest = 100,
                Aspect = Aspect.AspectFit,
                ErrorPlaceholder = ImageSource.FromFile("camera.png")
            };
            AddTap(image, tapped);
            return image;
        }

        /// <summary>
        /// The glyph comes from the MaterialIcons font family; other fonts render it wrongly.
        /// </summary>
        private static Span CreateFileIconSpan(string fontFamily)
        {
            // Returns a new span on each call, so iconSoBB can be restyled without changing the
            // icons of lblBaoCaoSauXL and lblSoQD.
            return new Span
            {
                Text = "\uE226",
                FontSize = 20,
                TextColor = Color.Blue,
                FontFamily = fontFamily
            };
        }
    }
}

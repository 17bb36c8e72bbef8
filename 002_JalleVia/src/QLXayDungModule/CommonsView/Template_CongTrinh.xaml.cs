/*
 * Builds, in code, a card for one building record: a vertical stack inside a rounded frame, where
 * most rows start hidden and pair a bold caption with a value span kept in a field for later
 * filling. Every named element is registered in a name scope set on this view, so lookups by name
 * reach them. The complaint count, the inspection line and five file links get tap handlers. The
 * ColorBlue, ColorRed and MaterialIcons application resources must exist before construction.
 */
using QLXayDungModule.Commons;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ShareXayDung;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Template_CongTrinh : ContentView
    {
        private Label lbl_sogiayphep;
        private Label lbl_sobienban;
        /// <summary>
        /// Each lbl_ field is the hidden row and its span_ partner holds the value, so filling a
        /// row means setting the span text and showing the label.
        /// </summary>
        private Span span_sobienban;
        private Label lbl_soquyetdinh;
        private Span span_soquyetdinh;
        private Label lbl_chudautu;
        private Span span_chudautu;
        private Label lbl_diachi;
        private Label lbl_dientich;
        private Span span_dientich;
        private Label lbl_dientichdat;
        private Span span_dientichdat;
        private Label lbl_soto;
        private Span span_soto;
        private Label lbl_sothua;
        private Span span_sothua;
        private Label lbl_ngaycap;
        private Span span_ngaycap;
        private Label lbl_noidung;
        private Label lbl_ngaykhoicong;
        private Span span_ngaykhoicong;
        private Label lbl_ngayhoanthanh;
        private Span span_ngayhoanthanh;
        private Label lbl_ngaykiemtra;
        private Span span_ngaykiemtra;
        private Label lbl_ngaybienban;
        private Span span_ngaybienban;
        private Label lbl_ngayquyetdinh;
        private Span span_ngayquyetdinh;
        private Label lbl_ngaythihanhqd;
        private Span span_ngaythihanhqd;
        /// <summary>
        /// Unlike viewThongTinKiemTra, this view has its tap animation turned off.
        /// </summary>
        private QLXayDungModule.Controls.TappedViewAnimation viewSoLuotPhanAnh;
        private Span span_SoLuotPhanAnh;
        private QLXayDungModule.Controls.TappedViewAnimation viewThongTinKiemTra;
        private Span span_SoLuotKiemTra;
        /// <summary>
        /// Shown inside parentheses after the inspection count, on the same line.
        /// </summary>
        private Span span_NgayKiemTraCuoi;
        private Label grid_filegiayphep;
        private Label grid_filebanve;
        private Label grid_filebienban;
        private Label grid_filequyetdinh;
        private Label grid_filethihanhqd;
        private Label lbl_tinhtrang;

        public Template_CongTrinh()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Children are added in display order, and the name scope is attached before any name is
        /// registered.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);

            var colorBlue = GetResource<Color>("ColorBlue");
            var colorRed = GetResource<Color>("ColorRed");
            var materialIcons = GetResource<string>("MaterialIcons");

            var stack = new StackLayout { Spacing = 0 };

            lbl_sogiayphep = new Label
            {
                Margin = new Thickness(10, 5, 10, 0),
                IsVisible = false,
                TextColor = colorRed,
                FontAttributes = FontAttributes.Bold
            };
            stack.Children.Add(lbl_sogiayphep);

            span_sobienban = new Span { FontAttributes = FontAttributes.Bold, TextColor = colorBlue };
            lbl_sobienban = CreateInfoLabel("Số biên bản: ", span_sobienban);
            stack.Children.Add(lbl_sobienban);

            span_soquyetdinh = new Span { FontAttributes = FontAttributes.Bold, TextColor = colorBlue };
            lbl_soquyetdinh = CreateInfoLabel("Số quyết định: ", span_soquyetdinh);
            stack.Children.Add(lbl_soquyetdinh);

            span_chudautu = new Span { FontAttributes = FontAttributes.Bold, TextColor = colorBlue };
            lbl_chudautu = CreateInfoLabel("Chủ đầu tư: ", span_chudautu);
            stack.Children.Add(lbl_chudautu);

            lbl_diachi = new Label
            {
                Margin = new Thickness(10, 0),
                IsVisible = false,
                FontAttributes = FontAttributes.Bold
            };
            stack.Children.Add(lbl_diachi);

            span_dientich = new Span();
            lbl_dientich = CreateInfoLabel("Diện tích xây dựng: ", span_dientich, new Span { Text = " ㎡" });
            stack.Children.Add(lbl_dientich);

            span_dientichdat = new Span();
            lbl_dientichdat = CreateInfoLabel("Diện tích đất: ", span_dientichdat, new Span { Text = " ㎡" });
            stack.Children.Add(lbl_dientichdat);

            span_soto = new Span();
            lbl_soto = CreateInfoLabel("Số tờ: ", span_soto);
            stack.Children.Add(lbl_soto);

            span_sothua = new Span();
            lbl_sothua = CreateInfoLabel("Số thửa: ", span_sothua);
            stack.Children.Add(lbl_sothua);

            span_ngaycap = new Span();
            lbl_ngaycap = CreateInfoLabel("Ngày cấp: ", span_ngaycap);
            stack.Children.Add(lbl_ngaycap);

            lbl_noidung = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.OrangeRed,
                IsVisible = false
            };
            stack.Children.Add(lbl_noidung);

            span_ngaykhoicong = new Span();
            lbl_ngaykhoicong = CreateInfoLabel("Ngày khởi công: ", span_ngaykhoicong);
            Grid.SetRow(lbl_ngaykhoicong, 8);
            stack.Children.Add(lbl_ngaykhoicong);

            span_ngayhoanthanh = new Span();
            lbl_ngayhoanthanh = CreateInfoLabel("Ngày hoàn thành: ", span_ngayhoanthanh);
            Grid.SetRow(lbl_ngayhoanthanh, 8);
            stack.Children.Add(lbl_ngayhoanthanh);

            span_ngaykiemtra = new Span();
            lbl_ngaykiemtra = CreateInfoLabel("Ngày kiểm tra: ", span_ngaykiemtra);
            stack.Children.Add(lbl_ngaykiemtra);

            span_ngaybienban = new Span();
            lbl_ngaybienban = CreateInfoLabel("Ngày biên bản: ", span_ngaybienban);
            stack.Children.Add(lbl_ngaybienban);

            span_ngayquyetdinh = new Span();
            lbl_ngayquyetdinh = CreateInfoLabel("Ngày quyết định: ", span_ngayquyetdinh);
            stack.Children.Add(lbl_ngayquyetdinh);

            span_ngaythihanhqd = new Span();
            lbl_ngaythihanhqd = CreateInfoLabel("Ngày thi hành QĐ: ", span_ngaythihanhqd);
            stack.Children.Add(lbl_ngaythihanhqd);

            span_SoLuotPhanAnh = CreateUnderlinedSpan("0", colorBlue);
            var phanAnhText = new FormattedString();
            phanAnhText.Spans.Add(CreateIconSpan(materialIcons, colorBlue));
            phanAnhText.Spans.Add(CreateUnderlinedSpan("Số lượt phản ánh: ", colorBlue));
            phanAnhText.Spans.Add(span_SoLuotPhanAnh);
            viewSoLuotPhanAnh = new QLXayDungModule.Controls.TappedViewAnimation
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                Content = new Label { FormattedText = phanAnhText }
            };
            viewSoLuotPhanAnh.SetValue(QLXayDungModule.Controls.TappedViewAnimation.IsAnimationProperty, false);
            viewSoLuotPhanAnh.TappedView += ShowListPhanAnh_TappedView;
            stack.Children.Add(viewSoLuotPhanAnh);

            span_SoLuotKiemTra = CreateUnderlinedSpan(null, colorBlue);
            span_NgayKiemTraCuoi = CreateUnderlinedSpan(null, colorBlue);
            var kiemTraText = new FormattedString();
            kiemTraText.Spans.Add(CreateIconSpan(materialIcons, colorBlue));
            kiemTraText.Spans.Add(CreateUnderlinedSpan("Số lượt kiểm tra: ", colorBlue));
            kiemTraText.Spans.Add(span_SoLuotKiemTra);
            kiemTraText.Spans.Add(CreateUnderlinedSpan(" (ngày kiểm tra trước ", colorBlue));
            kiemTraText.Spans.Add(span_NgayKiemTraCuoi);
            kiemTraText.Spans.Add(CreateUnderlinedSpan(")", colorBlue));
            viewThongTinKiemTra = new QLXayDungModule.Controls.TappedViewAnimation
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                Content = new Label { FormattedText = kiemTraText }
            };
            viewThongTinKiemTra.TappedView += ShowListKiemTra_Tapped;
            stack.Children.Add(viewThongTinKiemTra);

            grid_filegiayphep = new Label
            {
                Text = "#Xem giấy phép xây dựng",
                TextColor = colorBlue,
                TextDecorations = TextDecorations.Underline,
                FontAttributes = FontAttributes.Bold,
                IsVisible = false,
                Margin = new Thickness(10, 5)
            };
            AddFileTap(grid_filegiayphep);
            stack.Children.Add(grid_filegiayphep);

            grid_filebanve = new Label
            {
                Margin = new Thickness(10, 5),
                Text = "#Xem bản vẽ",
                TextColor = colorBlue,
                TextDecorations = TextDecorations.Underline,
                FontAttributes = FontAttributes.Bold,
                IsVisible = false
            };
            AddFileTap(grid_filebanve);
            stack.Children.Add(grid_filebanve);

            grid_filebienban = CreateFileLabel("Xem biên bản");
            stack.Children.Add(grid_filebienban);

            grid_filequyetdinh = CreateFileLabel("Xem quyết định");
            stack.Children.Add(grid_filequyetdinh);

            grid_filethihanhqd = CreateFileLabel("Xem quyết định đã thực thi");
            stack.Children.Add(grid_filethihanhqd);

            lbl_tinhtrang = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            stack.Children.Add(lbl_tinhtrang);

            RegisterName(nameScope, "lbl_sogiayphep", lbl_sogiayphep);
            RegisterName(nameScope, "lbl_sobienban", lbl_sobienban);
            RegisterName(nameScope, "span_sobienban", span_sobienban);
            RegisterName(nameScope, "lbl_soquyetdinh", lbl_soquyetdinh);
            RegisterName(nameScope, "span_soquyetdinh", span_soquyetdinh);
            RegisterName(nameScope, "lbl_chudautu", lbl_chudautu);
            RegisterName(nameScope, "span_chudautu", span_chudautu);
            RegisterName(nameScope, "lbl_diachi", lbl_diachi);
            RegisterName(nameScope, "lbl_dientich", lbl_dientich);
            RegisterName(nameScope, "span_dientich", span_dientich);
            RegisterName(nameScope, "lbl_dientichdat", lbl_dientichdat);
            RegisterName(nameScope, "span_dientichdat", span_dientichdat);
            RegisterName(nameScope, "lbl_soto", lbl_soto);
            RegisterName(nameScope, "span_soto", span_soto);
            RegisterName(nameScope, "lbl_sothua", lbl_sothua);
            RegisterName(nameScope, "span_sothua", span_sothua);
            RegisterName(nameScope, "lbl_ngaycap", lbl_ngaycap);
            RegisterName(nameScope, "span_ngaycap", span_ngaycap);
            RegisterName(nameScope, "lbl_noidung", lbl_noidung);
            RegisterName(nameScope, "lbl_ngaykhoicong", lbl_ngaykhoicong);
            RegisterName(nameScope, "span_ngaykhoicong", span_ngaykhoicong);
            RegisterName(nameScope, "lbl_ngayhoanthanh", lbl_ngayhoanthanh);
            RegisterName(nameScope, "span_ngayhoanthanh", span_ngayhoanthanh);
            RegisterName(nameScope, "lbl_ngaykiemtra", lbl_ngaykiemtra);
            RegisterName(nameScope, "span_ngaykiemtra", span_ngaykiemtra);
            RegisterName(nameScope, "lbl_ngaybienban", lbl_ngaybienban);
            RegisterName(nameScope, "span_ngaybienban", span_ngaybienban);
            RegisterName(nameScope, "lbl_ngayquyetdinh", lbl_ngayquyetdinh);
            RegisterName(nameScope, "span_ngayquyetdinh", span_ngayquyetdinh);
            RegisterName(nameScope, "lbl_ngaythihanhqd", lbl_ngaythihanhqd);
            RegisterName(nameScope, "span_ngaythihanhqd", span_ngaythihanhqd);
            RegisterName(nameScope, "viewSoLuotPhanAnh", viewSoLuotPhanAnh);
            RegisterName(nameScope, "span_SoLuotPhanAnh", span_SoLuotPhanAnh);
            RegisterName(nameScope, "viewThongTinKiemTra", viewThongTinKiemTra);
            RegisterName(nameScope, "span_SoLuotKiemTra", span_SoLuotKiemTra);
            RegisterName(nameScope, "span_NgayKiemTraCuoi", span_NgayKiemTraCuoi);
            RegisterName(nameScope, "grid_filegiayphep", grid_filegiayphep);
            RegisterName(nameScope, "grid_filebanve", grid_filebanve);
            RegisterName(nameScope, "grid_filebienban", grid_filebienban);
            RegisterName(nameScope, "grid_filequyetdinh", grid_filequyetdinh);
            RegisterName(nameScope, "grid_filethihanhqd", grid_filethihanhqd);
            RegisterName(nameScope, "lbl_tinhtrang", lbl_tinhtrang);

            var frame = new Sharpnado.MaterialFrame.MaterialFrame
            {
                MaterialBlurStyle = Sharpnado.MaterialFrame.MaterialFrame.BlurStyle.ExtraLight,
                MaterialTheme = Sharpnado.MaterialFrame.MaterialFrame.Theme.Acrylic,
                CornerRadius = 5,
                Margin = new Thickness(5),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                Padding = new Thickness(5),
                Content = stack
            };

            Content = frame;
        }

        private static T GetResource<T>(string key)
        {
            // The cast needs the stored value to be exactly T, so a resource of another type
            // throws.
            return (T)Application.Current.Resources[key];
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // A StyleId that is already set is kept.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// For example, the land-area row holds the caption, the value span and a " ㎡" span, in
        /// that order.
        /// </summary>
        private static Label CreateInfoLabel(string caption, params Span[] values)
        {
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = caption, FontAttributes = FontAttributes.Bold });
            foreach (var value in values)
            {
                text.Spans.Add(value);
            }
            return new Label
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                FormattedText = text
            };
        }

        private static Span CreateIconSpan(string fontFamily, Color color)
        {
            // The glyph comes from the icon font passed in as fontFamily.
            return new Span
            {
                Text = "\uE88E",
                FontFamily = fontFamily,
                TextColor = color,
                FontSize = 16
            };
        }

        private static Span CreateUnderlinedSpan(string text, Color color)
        {
            var span = new Span
            {
                TextDecorations = TextDecorations.Underline,
                TextColor = color
            };
            // Null leaves the text unset, so the span starts empty and is filled later.
            if (text != null)
            {
                span.Text = text;
            }
            return span;
        }

        private Label CreateFileLabel(string text)
        {
            var label = new Label
            {
                Margin = new Thickness(10, 0),
                IsVisible = false,
                Text = text,
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Italic
            };
            AddFileTap(label);
            return label;
        }

        /// <summary>
        /// Every label gets its own recognizer, while all five file labels share one handler.
        /// </summary>
        private void AddFileTap(View view)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += ShowListFile_Tapped;
            view.GestureRecognizers.Add(tap);
        }
    }
}

/*
 * Builds a card view entirely in code: a framed grid of twenty auto-height rows, each holding a
 * hidden label or file section whose value spans are kept in fields. Helpers share one pattern: a
 * bold title span followed by value spans, placed at a fixed grid row. File sections pair a
 * tappable header with a hidden list whose items come from a data template. Colours and fonts are
 * read from application resources, falling back to defaults when they are absent.
 */
using Akavache;
using QLXayDungModule.Models;
using QLXayDungModule.Services;
using QLXayDungModule.Utils;
using ShareXayDung.Helpers;
using ShareXayDung.Models;
using System;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        /// <summary>
        /// Labels and their value spans are kept as fields so later code can set span text and show
        /// the row, since every row starts hidden.
        /// </summary>
        private Label lbl_sogiayphep;
        private Label lbl_sobienban;
        private Span span_sobienban;
        private Label lbl_soquyetdinh;
        private Span span_soquyetdinh;
        private Label lbl_chudautu;
        private Span span_chudautu;
        private Label lbl_diachi;
        private Label lbl_dientich;
        private Span span_dientich;
        private Label lbl_ngaycap;
        private Span span_ngaycap;
        private Label lbl_noidung;
        private Label lbl_ngaykhoicong;
        private Span span_ngaykhoicong;
        private Label lbl_ngaykiemtra;
        private Span span_ngaykiemtra;
        private Label lbl_ngaybienban;
        private Span span_ngaybienban;
        private Label lbl_ngayquyetdinh;
        private Span span_ngayquyetdinh;
        private Label lbl_ngaythihanhqd;
        private Span span_ngaythihanhqd;
        private Label viewThongTinKiemTra;
        private Span span_NgayKiemTraCuoi;
        private Span span_SoLuotVP;
        private Grid grid_filegiayphep;
        private StackLayout lstFile_GP;
        private Grid grid_filebanve;
        private StackLayout lstFile_BV;
        private Grid grid_filebienban;
        private StackLayout lstFile_bb;
        private Grid grid_filequyetdinh;
        private StackLayout lstFile_qd;
        private Grid grid_filethihanhqd;
        private StackLayout lstFile_thqd;
        private Label lbl_tinhtrang;

        /// <summary>
        /// The whole visual tree is built here in code before the view is used.
        /// </summary>
        public ItemGiayPhepXD()
        {
            InitializeComponent();          
        }

        /// <summary>
        /// The loop makes rows 0 to 19, matching the row numbers passed to the helpers below, so
        /// adding a row needs a higher count.
        /// </summary>
        private void InitializeComponent()
        {
            var grid = new Grid { RowSpacing = 0 };
            for (int row = 0; row < 20; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            lbl_sogiayphep = new Label
            {
                Margin = new Thickness(10, 5, 10, 0),
                IsVisible = false,
                TextColor = GetResource<Color>("ColorRed"),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(lbl_sogiayphep, 0);
            grid.Children.Add(lbl_sogiayphep);

            span_sobienban = CreateHighlightSpan();
            lbl_sobienban = CreateTitledLabel(1, "Số biên bản: ", span_sobienban);
            grid.Children.Add(lbl_sobienban);

            span_soquyetdinh = CreateHighlightSpan();
            lbl_soquyetdinh = CreateTitledLabel(2, "Số quyết định: ", span_soquyetdinh);
            grid.Children.Add(lbl_soquyetdinh);

            span_chudautu = CreateHighlightSpan();
            lbl_chudautu = CreateTitledLabel(3, "Chủ đầu tư: ", span_chudautu);
            grid.Children.Add(lbl_chudautu);

            lbl_diachi = new Label
            {
                Margin = new Thickness(10, 0),
                IsVisible = false,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(lbl_diachi, 4);
            grid.Children.Add(lbl_diachi);

            span_dientich = new Span();
            lbl_dientich = CreateTitledLabel(5, "Diện tích: ", span_dientich, new Span { Text = " ㎡" });
            grid.Children.Add(lbl_dientich);

            span_ngaycap = new Span();
            lbl_ngaycap = CreateTitledLabel(6, "Ngày cấp: ", span_ngaycap);
            grid.Children.Add(lbl_ngaycap);

            lbl_noidung = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.OrangeRed,
                IsVisible = false
            };
            Grid.SetRow(lbl_noidung, 7);
            grid.Children.Add(lbl_noidung);

            span_ngaykhoicong = new Span();
            lbl_ngaykhoicong = CreateTitledLabel(8, "Ngày khởi công: ", span_ngaykhoicong);
            grid.Children.Add(lbl_ngaykhoicong);

            span_ngaykiemtra = new Span();
            lbl_ngaykiemtra = CreateTitledLabel(9, "Ngày kiểm tra: ", span_ngaykiemtra);
            grid.Children.Add(lbl_ngaykiemtra);

            span_ngaybienban = new Span();
            lbl_ngaybienban = CreateTitledLabel(10, "Ngày biên bản: ", span_ngaybienban);
            grid.Children.Add(lbl_ngaybienban);

            span_ngayquyetdinh = new Span();
            lbl_ngayquyetdinh = CreateTitledLabel(11, "Ngày quyết định: ", span_ngayquyetdinh);
            grid.Children.Add(lbl_ngayquyetdinh);

            span_ngaythihanhqd = new Span();
            lbl_ngaythihanhqd = CreateTitledLabel(12, "Ngày thi hành QĐ: ", span_ngaythihanhqd);
            grid.Children.Add(lbl_ngaythihanhqd);

            span_NgayKiemTraCuoi = new Span
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue
            };
            span_SoLuotVP = new Span
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                FontSize = 18
            };
            var moreSpan = new Span
            {
                TextColor = Color.Green,
                Text = " [...Xem Thêm]"
            };
            var moreTap = new TapGestureRecognizer();
            moreTap.Tapped += TapAnyThing_Tapped;
            moreTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            moreSpan.GestureRecognizers.Add(moreTap);
            viewThongTinKiemTra = CreateTitledLabel(13, "Lần kiểm tra cuối: ", span_NgayKiemTraCuoi, span_SoLuotVP, moreSpan);
            grid.Children.Add(viewThongTinKiemTra);

            grid_filegiayphep = CreateFileGrid(14, "Xem giấy phép", ShowListFileGiayPhep_Tapped,
                new DataTemplate(CreateFileGiayPhepTemplate), out lstFile_GP);
            grid.Children.Add(grid_filegiayphep);

            grid_filebanve = CreateFileGrid(15, "Xem bản vẽ", ShowListFileBanVe_Tapped,
                new DataTemplate(CreateFileBanVeTemplate), out lstFile_BV);
            grid.Children.Add(grid_filebanve);

            grid_filebienban = CreateFileGrid(16, "Xem biên bản", ShowListFileBienBan_Tapped,
                CreateFileBienBanTemplate(), out lstFile_bb);
            grid.Children.Add(grid_filebienban);

            grid_filequyetdinh = CreateFileGrid(17, "Xem quyết định", ShowListFileQuyetDinh_Tapped,
                CreateFileQuyetDinhTemplate(), out lstFile_qd);
            grid_filequyetdinh.RowSpacing = 0;
            grid.Children.Add(grid_filequyetdinh);

            grid_filethihanhqd = CreateFileGrid(18, "Xem quyết định đã thực thi", ShowListFileTHQuyetDinh_Tapped,
                new DataTemplate(CreateFileTHQuyetDinhTemplate), out lstFile_thqd);
            grid.Children.Add(grid_filethihanhqd);

            lbl_tinhtrang = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            Grid.SetRow(lbl_tinhtrang, 19);
            grid.Children.Add(lbl_tinhtrang);

            var frame = new Frame
            {
                Margin = new Thickness(5),
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                Padding = new Thickness(0),
                Content = grid
            };

            Content = frame;
        }

        /// <summary>
        /// Used for identifier values such as the permit's record and decision numbers, drawn bold
        /// in the "ColorBlue" resource colour.
        /// </summary>
        private static Span CreateHighlightSpan()
        {
            return new Span
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResource<Color>("ColorBlue")
            };
        }

        /// <summary>
        /// Spans are added in argument order after the bold title; for row 5 this yields "Diện
        /// tích: " then the area value then " ㎡".
        /// </summary>
        private static Label CreateTitledLabel(int row, string title, params Span[] values)
        {
            var formatted = new FormattedString();
            formatted.Spans.Add(new Span { Text = title, FontAttributes = FontAttributes.Bold });
            foreach (var value in values)
            {
                formatted.Spans.Add(value);
            }

            var label = new Label
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                FormattedText = formatted
            };
            // The row is set on the label itself, so the caller only has to add it to the grid.
            Grid.SetRow(label, row);
            return label;
        }

        /// <summary>
        /// Returns a hidden two-row grid: a fixed 25-unit header row with the tappable caption, and
        /// an auto-height row for the file list.
        /// </summary>
        private static Grid CreateFileGrid(int row, string caption, EventHandler tapped, DataTemplate itemTemplate, out StackLayout fileList)
        {
            var fileGrid = new Grid { IsVisible = false };
            Grid.SetRow(fileGrid, row);
            fileGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            fileGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var iconSpan = new Span
            {
                Text = "attach_file",
                FontFamily = GetResource<string>("MaterialIcons"),
                TextColor = Color.Gray
            };
            Grid.SetRow(iconSpan, 2);

            var formatted = new FormattedString();
            formatted.Spans.Add(iconSpan);
            formatted.Spans.Add(new Span
            {
                Text = caption,
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Italic
            });

            var header = new Label
            {
                Margin = new Thickness(10, 0),
                FormattedText = formatted
            };
            var tap = new TapGestureRecognizer();
            // The supplied handler runs when the header caption is tapped.
            tap.Tapped += tapped;
            header.GestureRecognizers.Add(tap);
            fileGrid.Children.Add(header);

            // The list is handed out through the out parameter so the owner can fill and show it
            // separately from the header.
            fileList = new StackLayout { IsVisible = false };
            Grid.SetRow(fileList, 1);
            // List items are created from the given template through BindableLayout rather than a
            // ListView.
            BindableLayout.SetItemTemplate(fileList, itemTemplate);
            fileGrid.Children.Add(fileList);

            return fileGrid;
        }

        /// <summary>
        /// Yields default(T) when there is no running application, the key is missing, or the value
        /// has another type, so a missing "MaterialIcons" gives a null font family.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is T typed)
            {
                return typed;
            }
            return default(T);
        }
    }
}

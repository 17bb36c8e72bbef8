/*
 * Backs a construction card: each bindable property's change callback updates named rows and spans
 * of the card's layout, so the card shows only fields that carry data. Text values go to ShowText
 * with a row and, for most fields, a span. Dates go through ShowDate, which hides dates never set,
 * and file lists only toggle their grid by count. Taps go the other way: a file grid raises
 * TapXemFile with its list, and the two list taps run their commands with GiayPhepXayDungID. The
 * callbacks reach named layout elements, so those elements must exist whenever a value changes.
 */
using Newtonsoft.Json;
using QLXayDungModule.Commons;
using QLXayDungModule.Controls;
using QLXayDungModule.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalleVia.Extensions.contruct_template;

namespace QLXayDungModule.CommonsView
{
    public partial class Template_CongTrinh : ContentView
    {
        /// <summary>
        /// A null or empty value hides the whole lbl_soto row instead of showing a blank label.
        /// </summary>
        public static BindableProperty SoToProperty = BindableProperty.Create(
            nameof(SoTo),
            typeof(string),
            typeof(Template_CongTrinh),
            null,
            BindingMode.OneWay,
            null,
            (bindable, oldValue, newValue) =>
            {
                var control = (Template_CongTrinh)bindable;
                // A cleared value arrives as null, and casting null to string is valid, so
                // clearing SoTo takes the hide branch rather than throwing.
                var value = (string)newValue;
                // IsNullOrEmpty treats whitespace as content. A value of only spaces therefore
                // shows the row with a blank-looking span.
                if (string.IsNullOrEmpty(value))
                {
                    control.lbl_soto.IsVisible = false;
                }
                else
                {
                    control.lbl_soto.IsVisible = true;
                    // The text is written only for a non-empty value. When the row is hidden, the
                    // span keeps its last text, and that text is replaced before the row can show
                    // again.
                    control.span_soto.Text = value;
                }
            });
        /// <summary>
        /// This follows the same rule as SoTo: a null or empty value hides lbl_sothua, and any
        /// other text shows it with that text.
        /// </summary>
        public static BindableProperty SoThuaProperty = BindableProperty.Create(
            nameof(SoThua),
            typeof(string),
            typeof(Template_CongTrinh),
            null,
            BindingMode.OneWay,
            null,
            (bindable, oldValue, newValue) =>
            {
                var control = (Template_CongTrinh)bindable;
                // Clearing SoThua likewise arrives as null and lands in the hide branch.
                var value = (string)newValue;
                // Whitespace-only values count as content here too, so they show the row.
                if (string.IsNullOrEmpty(value))
                {
                    control.lbl_sothua.IsVisible = false;
                }
                else
                {
                    control.lbl_sothua.IsVisible = true;
                    // As with SoTo, a hidden lbl_sothua keeps its old span text until the next
                    // non-empty value replaces it.
                    control.span_sothua.Text = value;
                }
            });
        //1
        public static BindableProperty SoGiayPhepProperty = BindableProperty.Create(
            nameof(SoGiayPhep),
            typeof(string),
            typeof(Template_CongTrinh),
            null,
            BindingMode.OneWay,
            null,
            SoGiayPhepPropertyChanged);
        //2
        public static BindableProperty ChuDauTuProperty = BindableProperty.Create(
           nameof(ChuDauTu),
           typeof(string),
           typeof(Template_CongTrinh),
           null,
           BindingMode.OneWay,
           null,
           ChuDauTuPropertyChanged);
        //3
        public static BindableProperty SoQuyetDinhProperty = BindableProperty.Create(
          nameof(SoQuyetDinh),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          SoQuyetDinhPropertyChanged);
        //4
        public static BindableProperty SoBienBanProperty = BindableProperty.Create(
          nameof(SoBienBan),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          SoBienBanPropertyChanged);
        //5
        public static BindableProperty DiaChiProperty = BindableProperty.Create(
          nameof(DiaChi),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          DiaChiPropertyChanged);
        //6
        public static BindableProperty SoLuotKiemTraProperty = BindableProperty.Create(
          nameof(SoLuotKiemTra),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          SoLuotKiemTraPropertyChanged);

        //7
        public static BindableProperty NgayKiemTraCuoiProperty = BindableProperty.Create(
          nameof(NgayKiemTraCuoi),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayKiemTraCuoiPropertyChanged);

        //8
        public static BindableProperty DienTichProperty = BindableProperty.Create(
          nameof(DienTich),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          DienTichPropertyChanged);

        //9
        public static BindableProperty DienTichDatProperty = BindableProperty.Create(
          nameof(DienTichDat),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          DienTichDatPropertyChanged);
        //10
        public static BindableProperty NgayCapProperty = BindableProperty.Create(
          nameof(NgayCap),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayCapPropertyChanged);
        //11
        public static BindableProperty NgayKhoiCongProperty = BindableProperty.Create(
          nameof(NgayKhoiCong),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayKhoiCongPropertyChanged);
        //12
        public static BindableProperty NgayHoanThanhProperty = BindableProperty.Create(
          nameof(NgayHoanThanh),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayHoanThanhPropertyChanged);
        //13
        public static BindableProperty FileGiayPhepProperty = BindableProperty.Create(
          nameof(FileGiayPhep),
          typeof(List<string>),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          FileGiayPhepPropertyChanged);

        //14
        public static BindableProperty FileBanVeProperty = BindableProperty.Create(
          nameof(FileBanVe),
          typeof(List<string>),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          FileBanVePropertyChanged);

        //15
        public static BindableProperty FileBienBanProperty = BindableProperty.Create(
          nameof(FileBienBan),
          typeof(List<string>),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          FileBienBanPropertyChanged);

        //16
        public static BindableProperty FileQuyetDinhProperty = BindableProperty.Create(
          nameof(FileQuyetDinh),
          typeof(List<string>),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          FileQuyetDinhPropertyChanged);

        //17
        public static BindableProperty FileThiHanhQDProperty = BindableProperty.Create(
          nameof(FileThiHanhQD),
          typeof(List<string>),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          FileThiHanhQDPropertyChanged);

        //18
        public static BindableProperty NgayKiemTraProperty = BindableProperty.Create(
          nameof(NgayKiemTra),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayKiemTraPropertyChanged);

        //19
        public static BindableProperty NgayBienBanProperty = BindableProperty.Create(
          nameof(NgayBienBan),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayBienBanPropertyChanged);

        //20
        public static BindableProperty NgayQuyetDinhProperty = BindableProperty.Create(
          nameof(NgayQuyetDinh),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayQuyetDinhPropertyChanged);

        //21
        public static BindableProperty NgayThiHanhQDProperty = BindableProperty.Create(
          nameof(NgayThiHanhQD),
          typeof(DateTime),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NgayThiHanhQDPropertyChanged);

        //22
        public static BindableProperty NoiDungProperty = BindableProperty.Create(
          nameof(NoiDung),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          NoiDungPropertyChanged);

        //23
        public static BindableProperty TinhTrangProperty = BindableProperty.Create(
          nameof(TinhTrang),
          typeof(string),
          typeof(Template_CongTrinh),
          null,
          BindingMode.OneWay,
          null,
          TinhTrangPropertyChanged);

        /// <summary>
        /// There is no change callback, so the control only holds the command for its layout to
        /// bind to. With TwoWay, a command assigned on the control is written back to the bound
        /// source.
        /// </summary>
        public static BindableProperty XemListKiemTraCommandProperty = BindableProperty.Create(
          nameof(XemListKiemTraCommand),
          typeof(ICommand),
          typeof(Template_CongTrinh),
          null,
          BindingMode.TwoWay);
        /// <summary>
        /// This works the same way as XemListKiemTraCommand: the control stores the command, and
        /// TwoWay sends an assigned command back to the source.
        /// </summary>
        public static BindableProperty XemListPhanAnhCommandProperty = BindableProperty.Create(
         nameof(XemListPhanAnhCommand),
         typeof(ICommand),
         typeof(Template_CongTrinh),
         null,
         BindingMode.TwoWay);
        /// <summary>
        /// This flag is the only thing that shows or hides the complaint counter. The count never
        /// changes its visibility, so a positive count stays hidden while this flag is false.
        /// Because the default is false, an initial false does not run this callback, and the
        /// counter keeps the layout's own visibility until true is set once.
        /// </summary>
        public static BindableProperty IsShowSoLuotPhanAnhProperty =
            BindableProperty.Create(nameof(IsShowSoLuotPhanAnh), typeof(bool), typeof(Template_CongTrinh), default(bool),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // The if and else amount to IsVisible = value: false hides viewSoLuotPhanAnh
                    // and true shows it, and neither branch touches the counter's text or
                    // animation.
                    var control = (Template_CongTrinh)bindable;
                    var value = (bool)newValue;
                    if (!value)
                        control.viewSoLuotPhanAnh.IsVisible = false;
                    else
                        control.viewSoLuotPhanAnh.IsVisible = true;
                });

        /// <summary>
        /// The complaint counter animates only for a strictly positive count, so zero or a negative
        /// value stops it. For example, setting 3 turns the animation on and shows "3", and setting
        /// 0 afterwards turns it off and shows "0". Because the default is 0, a first value of 0 is
        /// not a change and does not run this callback, so the span keeps the text the layout gave
        /// it.
        /// </summary>
        public static BindableProperty SoLuotPhanAnhProperty =
            BindableProperty.Create(nameof(SoLuotPhanAnh), typeof(int), typeof(Template_CongTrinh), default(int),
                defaultBindingMode: BindingMode.OneWay, 
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // oldValue is never read, so the callback leaves the same state whatever count
                    // came before.
                    var control = (Template_CongTrinh)bindable;
                    // The animation state depends only on the new count, not on the old one, so
                    // repeated positive values keep it running.
                    control.viewSoLuotPhanAnh.IsAnimation = (int)newValue > 0;
                    // The count is written as its number, so a negative value such as -2 shows
                    // "-2" while the animation is off.
                    control.span_SoLuotPhanAnh.Text = newValue.ToString();
                });
        /// <summary>
        /// There is no change callback, so setting this value refreshes nothing on the card. It is
        /// only stored on the control.
        /// </summary>
        public static BindableProperty GiayPhepXayDungIDProperty =
            BindableProperty.Create(nameof(GiayPhepXayDungID), typeof(long), typeof(Template_CongTrinh), default(long),
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Raised when a file link is tapped, with the files of that link (permit, drawings,
        /// record, decision or enforced decision); the page shows them.
        /// </summary>
        public event EventHandler<List<string>> TapXemFile;

        /// <summary>
        /// Every CLR property from here on only forwards to GetValue and SetValue of its field, so
        /// setting it in code or through a binding runs the same callback, and assigning the value
        /// already held runs none.
        /// </summary>
        public string SoTo
        {
            get => (string)GetValue(SoToProperty);
            set => SetValue(SoToProperty, value);
        }

        public string SoThua
        {
            get => (string)GetValue(SoThuaProperty);
            set => SetValue(SoThuaProperty, value);
        }

        /// <summary>
        /// SoGiayPhep through TinhTrang each have a named change callback further down, while SoTo
        /// and SoThua above use inline callbacks with their own hide rule.
        /// </summary>
        public string SoGiayPhep
        {
            get => (string)GetValue(SoGiayPhepProperty);
            set => SetValue(SoGiayPhepProperty, value);
        }

        public string ChuDauTu
        {
            get => (string)GetValue(ChuDauTuProperty);
            set => SetValue(ChuDauTuProperty, value);
        }

        public string SoQuyetDinh
        {
            get => (string)GetValue(SoQuyetDinhProperty);
            set => SetValue(SoQuyetDinhProperty, value);
        }

        public string SoBienBan
        {
            get => (string)GetValue(SoBienBanProperty);
            set => SetValue(SoBienBanProperty, value);
        }

        public string DiaChi
        {
            get => (string)GetValue(DiaChiProperty);
            set => SetValue(DiaChiProperty, value);
        }

        /// <summary>
        /// SoLuotKiemTra is a string, not a number, so the count arrives already formatted by
        /// whoever sets it.
        /// </summary>
        public string SoLuotKiemTra
        {
            get => (string)GetValue(SoLuotKiemTraProperty);
            set => SetValue(SoLuotKiemTraProperty, value);
        }

        /// <summary>
        /// NgayKiemTraCuoi is a string rather than a DateTime, so it never goes through ShowDate,
        /// and its format is whatever text the caller supplies.
        /// </summary>
        public string NgayKiemTraCuoi
        {
            get => (string)GetValue(NgayKiemTraCuoiProperty);
            set => SetValue(NgayKiemTraCuoiProperty, value);
        }

        public string DienTich
        {
            get => (string)GetValue(DienTichProperty);
            set => SetValue(DienTichProperty, value);
        }

        public string DienTichDat
        {
            get => (string)GetValue(DienTichDatProperty);
            set => SetValue(DienTichDatProperty, value);
        }

        /// <summary>
        /// The three permit dates and the four record dates are read back as DateTime, and ShowDate
        /// treats default(DateTime) as unset.
        /// </summary>
        public DateTime NgayCap
        {
            get => (DateTime)GetValue(NgayCapProperty);
            set => SetValue(NgayCapProperty, value);
        }

        public DateTime NgayKhoiCong
        {
            get => (DateTime)GetValue(NgayKhoiCongProperty);
            set => SetValue(NgayKhoiCongProperty, value);
        }

        public DateTime NgayHoanThanh
        {
            get => (DateTime)GetValue(NgayHoanThanhProperty);
            set => SetValue(NgayHoanThanhProperty, value);
        }

        /// <summary>
        /// Assigning a new list runs the file callback for its grid, but adding to or removing from
        /// the list already held runs nothing, so the grid keeps the visibility it had when that
        /// list was assigned.
        /// </summary>
        public List<string> FileGiayPhep
        {
            get => (List<string>)GetValue(FileGiayPhepProperty);
            set => SetValue(FileGiayPhepProperty, value);
        }

        public List<string> FileBanVe
        {
            get => (List<string>)GetValue(FileBanVeProperty);
            set => SetValue(FileBanVeProperty, value);
        }

        public List<string> FileBienBan
        {
            get => (List<string>)GetValue(FileBienBanProperty);
            set => SetValue(FileBienBanProperty, value);
        }

        public List<string> FileQuyetDinh
        {
            get => (List<string>)GetValue(FileQuyetDinhProperty);
            set => SetValue(FileQuyetDinhProperty, value);
        }

        public List<string> FileThiHanhQD
        {
            get => (List<string>)GetValue(FileThiHanhQDProperty);
            set => SetValue(FileThiHanhQDProperty, value);
        }

        public DateTime NgayKiemTra
        {
            get => (DateTime)GetValue(NgayKiemTraProperty);
            set => SetValue(NgayKiemTraProperty, value);
        }

        public DateTime NgayBienBan
        {
            get => (DateTime)GetValue(NgayBienBanProperty);
            set => SetValue(NgayBienBanProperty, value);
        }

        public DateTime NgayQuyetDinh
        {
            get => (DateTime)GetValue(NgayQuyetDinhProperty);
            set => SetValue(NgayQuyetDinhProperty, value);
        }

        public DateTime NgayThiHanhQD
        {
            get => (DateTime)GetValue(NgayThiHanhQDProperty);
            set => SetValue(NgayThiHanhQDProperty, value);
        }

        public string NoiDung
        {
            get => (string)GetValue(NoiDungProperty);
            set => SetValue(NoiDungProperty, value);
        }

        public string TinhTrang
        {
            get => (string)GetValue(TinhTrangProperty);
            set => SetValue(TinhTrangProperty, value);
        }

        /// <summary>
        /// Both commands are executed by the tap handlers at the end of the class, with
        /// GiayPhepXayDungID as the parameter.
        /// </summary>
        public ICommand XemListKiemTraCommand
        {
            get => (ICommand)GetValue(XemListKiemTraCommandProperty);
            set => SetValue(XemListKiemTraCommandProperty, value);
        }

        public ICommand XemListPhanAnhCommand
        {
            get => (ICommand)GetValue(XemListPhanAnhCommandProperty);
            set => SetValue(XemListPhanAnhCommandProperty, value);
        }

        /// <summary>
        /// The getter returns the stored flag, which can differ from viewSoLuotPhanAnh.IsVisible
        /// before true is first set.
        /// </summary>
        public bool IsShowSoLuotPhanAnh
        {
            get => (bool)GetValue(IsShowSoLuotPhanAnhProperty);
            set => SetValue(IsShowSoLuotPhanAnhProperty, value);
        }

        /// <summary>
        /// The getter returns the stored count even while IsShowSoLuotPhanAnh keeps the counter
        /// hidden.
        /// </summary>
        public int SoLuotPhanAnh
        {
            get => (int)GetValue(SoLuotPhanAnhProperty);
            set => SetValue(SoLuotPhanAnhProperty, value);
        }

        /// <summary>
        /// The id defaults to 0, and that is what both list commands receive if no id was ever set.
        /// </summary>
        public long GiayPhepXayDungID
        {
            get => (long)GetValue(GiayPhepXayDungIDProperty);
            set => SetValue(GiayPhepXayDungIDProperty, value);
        }

        /// <summary>
        /// Only the row goes to ShowText here, with null for the span, as for DiaChi, NoiDung and
        /// TinhTrang; the other text properties hand over both a row and a span.
        /// </summary>
        private static void SoGiayPhepPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_sogiayphep, null, (string)newValue);
        }

        private static void ChuDauTuPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // ChuDauTu passes its own span along with the row, the pattern shared by SoQuyetDinh,
            // SoBienBan, SoLuotKiemTra, DienTich and DienTichDat.
            ShowText(((Template_CongTrinh)bindable).lbl_chudautu, ((Template_CongTrinh)bindable).span_chudautu, (string)newValue);
        }

        private static void SoQuyetDinhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_soquyetdinh, ((Template_CongTrinh)bindable).span_soquyetdinh, (string)newValue);
        }

        private static void SoBienBanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_sobienban, ((Template_CongTrinh)bindable).span_sobienban, (string)newValue);
        }

        private static void DiaChiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_diachi, null, (string)newValue);
        }

        private static void SoLuotKiemTraPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The first argument is viewThongTinKiemTra rather than a lbl_ row, so whatever
            // ShowText does to a row, it does to that whole view for this count.
            ShowText(((Template_CongTrinh)bindable).viewThongTinKiemTra, ((Template_CongTrinh)bindable).span_SoLuotKiemTra, (string)newValue);
        }

        /// <summary>
        /// Unlike the other text fields, this writes the span directly and shows or hides nothing;
        /// a null value empties the span, and no row's visibility changes here.
        /// </summary>
        private static void NgayKiemTraCuoiPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Template_CongTrinh)bindable).span_NgayKiemTraCuoi.Text = (string)newValue;
        }

        private static void DienTichPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_dientich, ((Template_CongTrinh)bindable).span_dientich, (string)newValue);
        }

        private static void DienTichDatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_dientichdat, ((Template_CongTrinh)bindable).span_dientichdat, (string)newValue);
        }

        private static void NgayCapPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The new value is unboxed to DateTime before ShowDate decides visibility from it;
            // every date property below uses the same call shape.
            ShowDate(((Template_CongTrinh)bindable).lbl_ngaycap, ((Template_CongTrinh)bindable).span_ngaycap, (DateTime)newValue);
        }

        private static void NgayKhoiCongPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowDate(((Template_CongTrinh)bindable).lbl_ngaykhoicong, ((Template_CongTrinh)bindable).span_ngaykhoicong, (DateTime)newValue);
        }

        private static void NgayHoanThanhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowDate(((Template_CongTrinh)bindable).lbl_ngayhoanthanh, ((Template_CongTrinh)bindable).span_ngayhoanthanh, (DateTime)newValue);
        }

        /// <summary>
        /// For a null list ?. gives a null count, and comparing null with 0 is false, so a null
        /// list hides grid_filegiayphep just as an empty one does; one file or more shows it.
        /// </summary>
        private static void FileGiayPhepPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Template_CongTrinh)bindable).grid_filegiayphep.IsVisible = ((List<string>)newValue)?.Count > 0;
        }

        private static void FileBanVePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Template_CongTrinh)bindable).grid_filebanve.IsVisible = ((List<string>)newValue)?.Count > 0;
        }

        private static void FileBienBanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Template_CongTrinh)bindable).grid_filebienban.IsVisible = ((List<string>)newValue)?.Count > 0;
        }

        private static void FileQuyetDinhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Template_CongTrinh)bindable).grid_filequyetdinh.IsVisible = ((List<string>)newValue)?.Count > 0;
        }

        /// <summary>
        /// All five file grids follow that rule, and they are the same objects that
        /// ShowListFile_Tapped compares the tap sender against.
        /// </summary>
        private static void FileThiHanhQDPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Template_CongTrinh)bindable).grid_filethihanhqd.IsVisible = ((List<string>)newValue)?.Count > 0;
        }

        private static void NgayKiemTraPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The inspection, record, decision and enforcement dates use ShowDate just like the
            // permit dates, each with its own row and span.
            ShowDate(((Template_CongTrinh)bindable).lbl_ngaykiemtra, ((Template_CongTrinh)bindable).span_ngaykiemtra, (DateTime)newValue);
        }

        private static void NgayBienBanPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowDate(((Template_CongTrinh)bindable).lbl_ngaybienban, ((Template_CongTrinh)bindable).span_ngaybienban, (DateTime)newValue);
        }

        private static void NgayQuyetDinhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowDate(((Template_CongTrinh)bindable).lbl_ngayquyetdinh, ((Template_CongTrinh)bindable).span_ngayquyetdinh, (DateTime)newValue);
        }

        private static void NgayThiHanhQDPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowDate(((Template_CongTrinh)bindable).lbl_ngaythihanhqd, ((Template_CongTrinh)bindable).span_ngaythihanhqd, (DateTime)newValue);
        }

        private static void NoiDungPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ShowText(((Template_CongTrinh)bindable).lbl_noidung, null, (string)newValue);
        }

        private static void TinhTrangPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // TinhTrang passes the new string unchanged, like every row-only text field, so any
            // formatting is left to the caller.
            ShowText(((Template_CongTrinh)bindable).lbl_tinhtrang, null, (string)newValue);
        }

        /// <summary>
        /// A date that was never set (the minimum date) hides the row; any other shows it as
        /// dd/MM/yyyy.
        /// </summary>
        private static void ShowDate(Label row, Span span, DateTime value)
        {
            // default(DateTime) is DateTime.MinValue, so only that exact value hides the row; any
            // other value, even one tick later, shows it.
            row.IsVisible = value != default(DateTime);
            // The span is written even when the row is hidden, so a hidden row holds the formatted
            // minimum date. The slash in the format stands for the current culture's date
            // separator, so some cultures show another character between day, month and year.
            span.Text = value.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Hands the files of the tapped link to TapXemFile.
        /// </summary>
        private void ShowListFile_Tapped(object sender, EventArgs e)
        {
            // files stays null when the sender is none of the five grids, and the event below is
            // still raised, so subscribers must accept a null list.
            List<string> files = null;
            // The sender is matched by reference, so a list is found only when the gesture's
            // sender is one of these grid objects itself.
            if (sender == grid_filegiayphep)
                files = FileGiayPhep;
            else if (sender == grid_filebanve)
                files = FileBanVe;
            else if (sender == grid_filebienban)
                files = FileBienBan;
            else if (sender == grid_filequyetdinh)
                files = FileQuyetDinh;
            else if (sender == grid_filethihanhqd)
                files = FileThiHanhQD;
            // The card itself is the sender, and with no subscriber the ?. makes the tap do
            // nothing.
            TapXemFile?.Invoke(this, files);
        }

        /// <summary>
        /// Opens the inspections of this permit through XemListKiemTraCommand.
        /// </summary>
        private void ShowListKiemTra_Tapped(object sender, EventArgs e)
        {
            // The id is boxed as a long, so the command receives a long parameter; nothing happens
            // when no command is set, and CanExecute is not consulted.
            XemListKiemTraCommand?.Execute(GiayPhepXayDungID);
        }

        /// <summary>
        /// Opens the complaints about this permit through XemListPhanAnhCommand.
        /// </summary>
        private void ShowListPhanAnh_TappedView(object sender, EventArgs e)
        {
            // The complaint command gets the same id, under the same rules as the inspection tap.
            XemListPhanAnhCommand?.Execute(GiayPhepXayDungID);
        }
    }
}

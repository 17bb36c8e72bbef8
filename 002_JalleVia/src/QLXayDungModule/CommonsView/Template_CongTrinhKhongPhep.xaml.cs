/*
 * Shows one unpermitted site and turns taps on its two links into commands. The list item fills
 * the bindable properties: the address parts, the two counts and the last-inspection date. The two
 * commands are bound from outside. On a tap, the handler packs the current property values into a
 * fresh result object and runs the matching command with it, or does nothing when no command is
 * bound. The last-inspection date is not copied into that object.
 */
using ShareXayDung.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    /// <summary>
    /// The card of a site built without a permit: its address and its counts of reports and
    /// inspections. With no permit to name it, the site is known by its address parts, which the
    /// list commands receive as a LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Template_CongTrinhKhongPhep : ContentView
    {
        /// <summary>
        /// Each field registers a property under its wrapper's name, with this type as owner;
        /// string properties default to null, and DuongID and the two counts default to 0.
        /// </summary>
        public static BindableProperty SoNhaProperty = BindableProperty.Create(nameof(SoNha), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty DuongIDProperty = BindableProperty.Create(nameof(DuongID), typeof(long), typeof(Template_CongTrinhKhongPhep), default(long));
        public static BindableProperty TenDuongProperty = BindableProperty.Create(nameof(TenDuong), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty MaPhuongProperty = BindableProperty.Create(nameof(MaPhuong), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty TenPhuongProperty = BindableProperty.Create(nameof(TenPhuong), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty MaQuanProperty = BindableProperty.Create(nameof(MaQuan), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty TenQuanProperty = BindableProperty.Create(nameof(TenQuan), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty DiaChiProperty = BindableProperty.Create(nameof(DiaChi), typeof(string), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty SoLuotKiemTraProperty = BindableProperty.Create(nameof(SoLuotKiemTra), typeof(int), typeof(Template_CongTrinhKhongPhep), default(int));
        public static BindableProperty SoLuotPhanAnhProperty = BindableProperty.Create(nameof(SoLuotPhanAnh), typeof(int), typeof(Template_CongTrinhKhongPhep), default(int));
        public static BindableProperty NgayKiemTraCuoiProperty = BindableProperty.Create(nameof(NgayKiemTraCuoi), typeof(string), typeof(Template_CongTrinhKhongPhep));
        /// <summary>
        /// Command properties start null; the handlers call them with ?. so a card with no bound
        /// command ignores taps.
        /// </summary>
        public static BindableProperty XemListKiemTraCommandProperty = BindableProperty.Create(nameof(XemListKiemTraCommand), typeof(ICommand), typeof(Template_CongTrinhKhongPhep));
        public static BindableProperty XemListPhanAnhCommandProperty = BindableProperty.Create(nameof(XemListPhanAnhCommand), typeof(ICommand), typeof(Template_CongTrinhKhongPhep));

        public Template_CongTrinhKhongPhep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wrappers read and write the bindable store, so a value set by binding or by code is the
        /// one CongTrinh sees; each cast matches the type given at registration.
        /// </summary>
        public string SoNha { get => (string)GetValue(SoNhaProperty); set => SetValue(SoNhaProperty, value); }
        public long DuongID { get => (long)GetValue(DuongIDProperty); set => SetValue(DuongIDProperty, value); }
        public string TenDuong { get => (string)GetValue(TenDuongProperty); set => SetValue(TenDuongProperty, value); }
        public string MaPhuong { get => (string)GetValue(MaPhuongProperty); set => SetValue(MaPhuongProperty, value); }
        public string TenPhuong { get => (string)GetValue(TenPhuongProperty); set => SetValue(TenPhuongProperty, value); }
        public string MaQuan { get => (string)GetValue(MaQuanProperty); set => SetValue(MaQuanProperty, value); }
        public string TenQuan { get => (string)GetValue(TenQuanProperty); set => SetValue(TenQuanProperty, value); }
        public string DiaChi { get => (string)GetValue(DiaChiProperty); set => SetValue(DiaChiProperty, value); }
        public int SoLuotKiemTra { get => (int)GetValue(SoLuotKiemTraProperty); set => SetValue(SoLuotKiemTraProperty, value); }
        public int SoLuotPhanAnh { get => (int)GetValue(SoLuotPhanAnhProperty); set => SetValue(SoLuotPhanAnhProperty, value); }
        public string NgayKiemTraCuoi { get => (string)GetValue(NgayKiemTraCuoiProperty); set => SetValue(NgayKiemTraCuoiProperty, value); }
        public ICommand XemListKiemTraCommand { get => (ICommand)GetValue(XemListKiemTraCommandProperty); set => SetValue(XemListKiemTraCommandProperty, value); }
        public ICommand XemListPhanAnhCommand { get => (ICommand)GetValue(XemListPhanAnhCommandProperty); set => SetValue(XemListPhanAnhCommandProperty, value); }

        /// <summary>
        /// Builds a new object on every read, so each tap passes a snapshot of the values at that
        /// moment. The model's names differ: MaPhuong goes to MaPhuongXa, TenQuan to TenQuanHuyen,
        /// and so on.
        /// </summary>
        LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result CongTrinh => new LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result
        {
            SoNha = SoNha,
            DuongID = DuongID,
            TenDuong = TenDuong,
            MaPhuongXa = MaPhuong,
            TenPhuongXa = TenPhuong,
            MaQuanHuyen = MaQuan,
            TenQuanHuyen = TenQuan,
            DiaChi = DiaChi,
            SoLuotKiemTra = SoLuotKiemTra,
            SoLuotPhanAnh = SoLuotPhanAnh
        };

        void ShowListKiemTra_Tapped(object sender, EventArgs e)
        {
            // Runs the inspection-list command with the snapshot; CanExecute is not consulted
            // before Execute.
            XemListKiemTraCommand?.Execute(CongTrinh);
        }

        void ShowListPhanAnh_TappedView(object sender, EventArgs e)
        {
            // Same as the inspection handler, for the report list.
            XemListPhanAnhCommand?.Execute(CongTrinh);
        }
    }
}

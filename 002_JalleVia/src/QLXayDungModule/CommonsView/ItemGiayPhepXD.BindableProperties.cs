/*
 * Declares the bindable properties of a reusable Xamarin.Forms view that shows one building-permit
 * record: text fields, dates, lists of file names, and commands for opening those files. A page
 * binds record values into the string, DateTime and List<string> properties. When a bound value
 * changes, Xamarin.Forms calls that property's change handler with the old and new values, so the
 * displayed content can follow the data. The Command properties have no change handler and default
 * to two-way binding.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        /// <summary>
        /// The name string passed to Create is the key that bindings and styles look up, so
        /// renaming the static field alone does not rename the bindable property; the string and
        /// the name used in XAML must match.
        /// </summary>
        public static BindableProperty SoGiayPhepProperty =
      BindableProperty.Create("SoGiayPhep", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: SoGiayPhepPropertyChanged);

        public static BindableProperty ChuDauTuProperty =
      BindableProperty.Create("ChuDauTu", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: ChuDauTuPropertyChanged);

        public static BindableProperty SoQuyetDinhProperty =
    BindableProperty.Create("SoQuyetDinh", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: SoQuyetDinhPropertyChanged);

        public static BindableProperty SoBienBanProperty =
 BindableProperty.Create("SoBienBan", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: SoBienBanPropertyChanged);

        public static BindableProperty DiaChiProperty =
BindableProperty.Create("DiaChi", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: DiaChiPropertyChanged);

        public static BindableProperty SoLuotVPProperty =
    BindableProperty.Create("SoLuotVP", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: SoLuotVPPropertyChanged);

        public static BindableProperty NgayKiemTraCuoiProperty =
BindableProperty.Create("NgayKiemTraCuoi", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: NgayKiemTraCuoiPropertyChanged);

        public static BindableProperty DienTichProperty =
BindableProperty.Create("DienTich", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: DienTichPropertyChanged);

        /// <summary>
        /// No default value is given, and DateTime is a value type, so Xamarin.Forms starts this
        /// property at DateTime.MinValue rather than null; the change handler runs only once a
        /// different date is set.
        /// </summary>
        public static BindableProperty NgayCapProperty =
    BindableProperty.Create("NgayCap", typeof(DateTime), typeof(ItemGiayPhepXD), propertyChanged: NgayCapPropertyChanged);

        public static BindableProperty NgayKhoiCongProperty =
    BindableProperty.Create("NgayKhoiCong", typeof(DateTime), typeof(ItemGiayPhepXD), propertyChanged: NgayKhoiCongPropertyChanged);

        /// <summary>
        /// The change handler fires only when a List instance that compares unequal to the current
        /// one is assigned, and List&lt;string&gt; compares by reference. Adding or removing file
        /// names in the list already held calls no handler, so a caller must assign a new list for
        /// the view to react.
        /// </summary>
        public static BindableProperty FileGiayPhepProperty =
   BindableProperty.Create("FileGiayPhep", typeof(List<string>), typeof(ItemGiayPhepXD), propertyChanged: FileGiayPhepPropertyChanged);

        public static BindableProperty FileBanVeProperty =
    BindableProperty.Create("FileBanVe", typeof(List<string>), typeof(ItemGiayPhepXD), propertyChanged: FileBanVePropertyChanged);

        /// <summary>
        /// Two-way binding lets the command travel in both directions: a page can supply it to the
        /// view, and a command set on the view is written back to the bound source. No change
        /// handler is needed because the view only holds the command.
        /// </summary>
        public static BindableProperty XemFileGiayPhepCommandProperty =
            BindableProperty.Create("XemFileGiayPhepCommand", typeof(Command), typeof(ItemGiayPhepXD), defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty FileBienBanProperty =
    BindableProperty.Create("FileBienBan", typeof(List<string>), typeof(ItemGiayPhepXD), propertyChanged: FileBienBanPropertyChanged);

        public static BindableProperty FileQuyetDinhProperty =
    BindableProperty.Create("FileQuyetDinh", typeof(List<string>), typeof(ItemGiayPhepXD), propertyChanged: FileQuyetDinhPropertyChanged);

        public static BindableProperty FileThiHanhQDProperty =
    BindableProperty.Create("FileThiHanhQD", typeof(List<string>), typeof(ItemGiayPhepXD), propertyChanged: FileThiHanhQDPropertyChanged);

        public static BindableProperty XemFileBienBanCommandProperty =
    BindableProperty.Create("XemFileBienBanCommand", typeof(Command), typeof(ItemGiayPhepXD), defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty XemFileQuyetDinhCommandProperty =
    BindableProperty.Create("XemFileQuyetDinhCommand", typeof(Command), typeof(ItemGiayPhepXD), defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty XemFileTHQuyetDinhCommandProperty =
    BindableProperty.Create("XemFileTHQuyetDinhCommand", typeof(Command), typeof(ItemGiayPhepXD), defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty NgayKiemTraProperty =
    BindableProperty.Create("NgayKiemTra", typeof(DateTime), typeof(ItemGiayPhepXD), propertyChanged: NgayKiemTraPropertyChanged);

        public static BindableProperty NgayBienBanProperty =
    BindableProperty.Create("NgayBienBan", typeof(DateTime), typeof(ItemGiayPhepXD), propertyChanged: NgayBienBanPropertyChanged);

        public static BindableProperty NgayQuyetDinhProperty =
    BindableProperty.Create("NgayQuyetDinh", typeof(DateTime), typeof(ItemGiayPhepXD), propertyChanged: NgayQuyetDinhPropertyChanged);

        public static BindableProperty NgayThiHanhQDProperty =
   BindableProperty.Create("NgayThiHanhQD", typeof(DateTime), typeof(ItemGiayPhepXD), propertyChanged: NgayThiHanhQDPropertyChanged);

        public static BindableProperty NoiDungProperty =
    BindableProperty.Create("NoiDung", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: NoiDungPropertyChanged);

        public static BindableProperty TinhTrangProperty =
    BindableProperty.Create("TinhTrang", typeof(string), typeof(ItemGiayPhepXD), propertyChanged: TinhTrangPropertyChanged);

        /// <summary>
        /// Same pattern as the other file-viewing commands, here for the drawing files held in
        /// FileBanVe.
        /// </summary>
        public static BindableProperty XemFileBanVeCommandProperty =
BindableProperty.Create("XemFileBanVeCommand", typeof(Command), typeof(ItemGiayPhepXD), defaultBindingMode: BindingMode.TwoWay);


        public ItemGiayPhepXD()
        {
            // Builds the child views declared in the paired XAML; the class is marked for compiled
            // XAML, so this runs build-time generated code instead of parsing markup at runtime.
            // Named child elements exist only after this call, so any constructor code that
            // touches them must come after it.
            InitializeComponent();
        }
    }
}

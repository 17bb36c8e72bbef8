/*
 * Shows the details of one ViPhamDetail report and passes the user's taps back to the host page
 * through commands. Setting ItemVPTTSource runs a static change callback that fills the report
 * text, status, time, field, the processing section and up to three media thumbnails. IsQuanTam
 * sets the colour of the QuanTam icon and text, and assigning QuanTamTapped makes them visible.
 * The tap handlers read the current item when the tap happens and run the matching command, doing
 * nothing if that command or its URL is missing.
 */
using JalleVia.Models.VPTT;
using FFImageLoading.Forms;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPAHoSo : ContentView
    {
        /// <summary>
        /// Uses two-way binding with a null default. Each new non-null value runs
        /// ItemVPTTSourcePropertyChanged, which is where the named child elements get the record's
        /// values.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty =
         BindableProperty.Create("ItemVPTTSource", typeof(ViPhamDetail), typeof(ChiTietPAHoSo), null, BindingMode.TwoWay, null,
           propertyChanged: ItemVPTTSourcePropertyChanged);

        /// <summary>
        /// The host supplies this command. The three image tap handlers run it with an anonymous
        /// object that has Vitri and Url properties.
        /// </summary>
        public static readonly BindableProperty XemMediaTappedProperty =
       BindableProperty.Create("XemMediaTapped", typeof(ICommand), typeof(ChiTietPAHoSo), null);

        /// <summary>
        /// The attachment tap handler runs this command with the URLBaoCaoSauXL string as its
        /// parameter.
        /// </summary>
        public static readonly BindableProperty XemTapTinTappedProperty =
          BindableProperty.Create("XemTapTinTapped", typeof(ICommand), typeof(ChiTietPAHoSo), null);

        /// <summary>
        /// Assigning a non-null command here makes the QuanTam icon and text visible through
        /// QuanTamTappedPropertyChanged.
        /// </summary>
        public static readonly BindableProperty QuanTamTappedProperty =
         BindableProperty.Create("QuanTamTapped", typeof(ICommand), typeof(ChiTietPAHoSo), null,
           BindingMode.TwoWay, null, propertyChanged: QuanTamTappedPropertyChanged);

        /// <summary>
        /// Its change callback colours the QuanTam icon and text: yellow when true, white when
        /// false.
        /// </summary>
        public static readonly BindableProperty IsQuanTamProperty =
        BindableProperty.Create("IsQuanTam", typeof(bool), typeof(ChiTietPAHoSo), null, BindingMode.OneWay, null
           ,
           propertyChanged: IsQuanTamPropertyChanged);

        public ChiTietPAHoSo()
        {
            InitializeComponent();
        }

        public bool IsQuanTam
        {
            get => (bool)GetValue(IsQuanTamProperty);
            set => SetValue(IsQuanTamProperty, value);
        }

        public ICommand XemMediaTapped
        {
            get => (ICommand)GetValue(XemMediaTappedProperty);
            set => SetValue(XemMediaTappedProperty, value);
        }

        public ICommand XemTapTinTapped
        {
            get => (ICommand)GetValue(XemTapTinTappedProperty);
            set => SetValue(XemTapTinTappedProperty, value);
        }

        public ICommand QuanTamTapped
        {
            get => (ICommand)GetValue(QuanTamTappedProperty);
            set => SetValue(QuanTamTappedProperty, value);
        }

        public ViPhamDetail ItemVPTTSource
        {
            get => (ViPhamDetail)GetValue(ItemVPTTSourceProperty);
            set => SetValue(ItemVPTTSourceProperty, value);
        }

        /// <summary>
        /// Only a non-null new value is applied. Assigning null leaves the previous values on
        /// screen.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ChiTietPAHoSo)bindable;

            if (control != null && newValue != null)
            {
                var item = (ViPhamDetail)newValue;
                if (item != null)
                {
                    // The label is shown only when NoiDungPhanAnh is not empty, but its span text
                    // is set in either case.
                    control.lblnoidung.IsVisible = !string.IsNullOrEmpty(item.NoiDungPhanAnh);
                    control.spanNoiDung.Text = item.NoiDungPhanAnh;

                    // Only statuses 15 and 7 fill the processing section. Inside it, each frame
                    // appears only when its own text is not empty, so one may show without the
                    // other. Any other status hides noiDungXuLy completely.
                    if (item.TinhTrangID == 15
                     || item.TinhTrangID == 7)
                    {
                        if (!string.IsNullOrEmpty(item.NoiDungBaoCaoSauXL))
                        {
                            // A null date or DateTime.MinValue becomes an empty string, so a
                            // missing date shows as blank instead of year 1.
                            control.spanNgayBaoCao.Text = item.NgayBaoCaoSauXL.HasValue && item.NgayBaoCaoSauXL != DateTime.MinValue ? item.NgayBaoCaoSauXL.Value.ToString("HH:mm dd/MM/yyyy") : string.Empty;
                            control.spanBaoCaoSauXL.Text = item.TenNguoiBaoCao + " - " + item.NoiDungBaoCaoSauXL;
                            control.FrameDaXuLy.IsVisible = true;
                        }
                        if (!string.IsNullOrEmpty(item.NoiDungChuyen))
                        {
                            var thoigianchuyen = item.ThoiGianChuyen.HasValue && item.ThoiGianChuyen != DateTime.MinValue ? item.ThoiGianChuyen.Value.ToString("HH:mm dd/MM/yyyy") : string.Empty;
                            // Example: NguoiChuyen "A" with no transfer time gives "A (  )".
                            control.spanChuyen.Text = item.NguoiChuyen + " ( " + thoigianchuyen + " )";
                            control.spanNDChuyen.Text = item.NoiDungChuyen;
                            control.FrameChuyen.IsVisible = true;
                        }
                    }
                    else
                        control.noiDungXuLy.IsVisible = false;
                    // The three slots work the same way. A non-empty URL becomes the image source
                    // through ImagevsVideoConverter. An empty URL hides the image, so its tap
                    // handler cannot be reached.
                    if (!string.IsNullOrEmpty(item.URL1))
                    {
                        control.imgURL1.Source = ImagevsVideoConverter(item.URL1);
                    }
                    else
                    {
                        control.imgURL1.IsVisible = false;
                    }

                    if (!string.IsNullOrEmpty(item.URL2))
                    {
                        control.imgURL2.Source = ImagevsVideoConverter(item.URL2);
                    }
                    else
                    {
                        control.imgURL2.IsVisible = false;
                    }
                    if (!string.IsNullOrEmpty(item.URL3))
                    {
                        control.imgURL3.Source = ImagevsVideoConverter(item.URL3);
                    }
                    else
                    {
                        control.imgURL3.IsVisible = false;
                    }
                    
                    control.lblTinhTrang.Text = item.TenTinhTrang;
                    // The colour comes from the status ID through TinhTrangColor, not from the
                    // status name shown in the label.
                    control.lblTinhTrang.TextColor = TinhTrangColor(item.TinhTrangID);
                    control.spanThoiGian.Text = item.ThoiGianPhanAnh.HasValue && item.ThoiGianPhanAnh != DateTime.MinValue ? item.ThoiGianPhanAnh.Value.ToString("HH:mm dd/MM/yyyy") : string.Empty;
                    control.spanLinhvuc.Text = item.TenLinhVuc;
                }
            }
        }

        /// <summary>
        /// Recolours both QuanTam labels from the new boolean value. If the new value is null, it
        /// hides them instead.
        /// </summary>
        private static void IsQuanTamPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ChiTietPAHoSo)bindable;

            if (control != null && newValue != null)
            {
                var isquantam = (bool)newValue;
                control.lblQuanTamIcon.TextColor = QuanTamColor(isquantam);
                control.lblQuanTamText.TextColor = QuanTamColor(isquantam);
            }
            else
            {
                control.lblQuanTamIcon.IsVisible = false;
                control.lblQuanTamText.IsVisible = false;
            }
        }

        /// <summary>
        /// Only shows the QuanTam labels. Assigning null here does not hide them again.
        /// </summary>
        private static void QuanTamTappedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ChiTietPAHoSo)bindable;
            if (control != null && newValue != null)
            {
                control.lblQuanTamIcon.IsVisible = true;
                control.lblQuanTamText.IsVisible = true;
            }
        }

        /// <summary>
        /// Maps status IDs to app resource colours: 1, 6, 7, 14 give blue; 2, 9 give orange; 3, 4,
        /// 5, 10, 15 give green. Anything else gives red, including null. For example, 9 gives
        /// orange and 8 gives red. The ColorBlue, ColorOrange, ColorGreen and ColorRed keys must
        /// exist in App.Current.Resources.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            if (tinhTrangID != null && (tinhTrangID == 1 ||
               tinhTrangID == 6 || tinhTrangID == 7 || tinhTrangID == 14))
            {
                return ((Color)App.Current.Resources["ColorBlue"]);
            }
            else if (tinhTrangID == 2 ||
               tinhTrangID == 9)
                return ((Color)App.Current.Resources["ColorOrange"]);
            else if (tinhTrangID == 3 ||
               tinhTrangID == 4 ||
                tinhTrangID == 5 ||
               tinhTrangID == 10 ||
                tinhTrangID == 15)
                return ((Color)App.Current.Resources["ColorGreen"]);
            return ((Color)App.Current.Resources["ColorRed"]);
        }

        private static Color QuanTamColor(bool? isQuantam)
        {
            // Only true gives yellow. Both false and null fall through to white.
            if (isQuantam != null && isQuantam == true)
            {
                return Color.Yellow;
            }
            return Color.White;
        }

        private static string ImagevsVideoConverter(string url)
        {
            // The check is a case-sensitive search for "mp4" anywhere in the URL. For example,
            // "clip.mp4" becomes the "VideoClip.png" placeholder, while "clip.MP4" is used
            // unchanged as an image source.
            if (url.LastIndexOf("mp4") != -1)
            {
                return "VideoClip.png";
            }
            return url;
        }

        private void QuanTam_Tapped(object sender, EventArgs e)
        {
            // Runs the command with a null parameter and does nothing if no command is bound.
            if (QuanTamTapped != null)
            {
                QuanTamTapped.Execute(null);
            }
        }

        private void imgURL1_Tapped(object sender, EventArgs e)
        {
            // Reads URL1 from the item bound at tap time rather than the displayed source, so a
            // video URL is passed as itself and not as the placeholder image.
            string url = ItemVPTTSource?.URL1;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(url))
            {
                // Vitri is the zero-based slot index: 0, 1 or 2 for URL1 to URL3.
                var data = new { Vitri = 0, Url = url };
                XemMediaTapped.Execute(data);
            }
        }

        private void imgURL2_Tapped(object sender, EventArgs e)
        {
            string url = ItemVPTTSource?.URL2;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(url))
            {
                var data = new { Vitri = 1, Url = url };
                XemMediaTapped.Execute(data);
            }
        }

        private void imgURL3_Tapped(object sender, EventArgs e)
        {
            string url = ItemVPTTSource?.URL3;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(url))
            {
                var data = new { Vitri = 2, Url = url };
                XemMediaTapped.Execute(data);
            }
        }      

        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // Unlike the media taps, this passes the plain URL string with no slot index.
            string url = ItemVPTTSource?.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
            {
                XemTapTinTapped.Execute(url);
            }
        }    
    }
}

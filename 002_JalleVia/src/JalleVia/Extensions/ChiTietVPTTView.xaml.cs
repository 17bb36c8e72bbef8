/*
 * Shows one ViPhamDetail record in a reusable view. When the item changes, a static callback
 * copies its fields into the spans and labels declared in the XAML and shows or hides each
 * section. Further bindable properties hold a follow flag, which colors the follow icon and text,
 * and three commands supplied by the host page. Tap handlers read the current item and pass a file
 * path or a media payload to those commands. They do nothing when the command is null or the value
 * is empty. The status ID decides both which processing rows appear and the color of the status
 * text.
 */
using JalleVia.Models.VPTT;
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using JalleVia.Services;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVPTTView : ContentView
    {
        /// <summary>
        /// Builds the named elements from the XAML. The change callbacks and tap handlers below
        /// write to and read from these elements.
        /// </summary>
        public ChiTietVPTTView()
        {
            InitializeComponent();
        }

        private static void IsPAHSPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {

        }

        public bool IsQuanTam
        {
            get { return (bool)GetValue(IsQuanTamProperty); }
            set { SetValue(IsQuanTamProperty, value); }
        }

        public bool IsPAHS
        {
            get { return (bool)GetValue(IsPAHSProperty); }
            set { SetValue(IsPAHSProperty, value); }
        }

        public System.Windows.Input.ICommand XemMediaTapped
        {
            get { return (ICommand)GetValue(XemMediaTappedProperty); }
            set { SetValue(XemMediaTappedProperty, value); }
        }

        public System.Windows.Input.ICommand XemTapTinTapped
        {
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }        

        public System.Windows.Input.ICommand QuanTamTapped
        {
            get { return (ICommand)GetValue(QuanTamTappedProperty); }
            set { SetValue(QuanTamTappedProperty, value); }
        }

        /// <summary>
        /// The setter only stores the value. The fields are copied into the view in
        /// ItemVPTTSourcePropertyChanged, so a binding that sets the value through SetValue updates
        /// the view in the same way.
        /// </summary>
        public ViPhamDetail ItemVPTTSource
        {
            get { return (ViPhamDetail)GetValue(ItemVPTTSourceProperty); }
            set
            {
                SetValue(ItemVPTTSourceProperty, value);
            }
        }

        /// <summary>
        /// Fills every section from the new item. A null value, or a value that is not a
        /// ViPhamDetail, leaves all elements as they were, so the view keeps showing the previous
        /// record.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ChiTietVPTTView;
            if (control != null && newValue != null)
            {
                var data = newValue as ViPhamDetail;
                if (data != null)
                {
                    control.spanViTri.Text = data.ViTri;
                    control.spanTenLoaiVP.Text = data.TenLoaiViPham;
                    control.lblnoidung.IsVisible = !string.IsNullOrEmpty(data.NoiDungPhanAnh);
                    control.spanNoiDung.Text = data.NoiDungPhanAnh;
                    control.lblthongtin.IsVisible = !string.IsNullOrEmpty(data.DienThoaiNguoiPhanAnh);
                    control.spanThongTin.Text = data.DienThoaiNguoiPhanAnh;

                    // The processing block opens if any of these six conditions holds, and each
                    // row inside it then applies its own status check. For example, a record whose
                    // only processing data is SoQD, with TinhTrangID 5, opens noiDungXuLy, but
                    // lblSoQD stays hidden because that row excludes status 5. NguoiChuyen counts
                    // here only at status 7, yet lblChuyen below shows whenever NguoiChuyen is set
                    // and the block is open.
                    if ((!string.IsNullOrEmpty(data.NguoiChuyen) && data.TinhTrangID == 7) ||
                        !string.IsNullOrEmpty(data.SoBB) ||
                        !string.IsNullOrEmpty(data.NoiDungXuLy) ||
                        (data.NgayBaoCaoSauXL.HasValue && data.NgayBaoCaoSauXL != DateTime.MinValue) ||
                        !string.IsNullOrEmpty(data.SoQD) ||
                        !string.IsNullOrEmpty(data.NguoiPhanHoi))
                    {
                        control.noiDungXuLy.IsVisible = true;

                        if (!string.IsNullOrEmpty(data.NguoiChuyen))
                        {
                            control.lblChuyen.IsVisible = true;
                            // A null time or DateTime.MinValue turns into an empty string. The
                            // span then reads the name, empty brackets, and the transfer content.
                            var thoiGianChuyen = (data.ThoiGianChuyen.HasValue && data.ThoiGianChuyen != DateTime.MinValue) ? data.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy") : "";
                            control.spanChuyen.Text = $"{data.NguoiChuyen} ( {thoiGianChuyen} ) - {data.NoiDungChuyen}";
                        }
                        else
                        {
                            control.lblChuyen.IsVisible = false;
                        }

                        // The decision-transfer row shows only when the record is at status 9 and
                        // has content. Every other status hides it.
                        if (!string.IsNullOrEmpty(data.NoiDungChuyenQuyetDinh) && data.TinhTrangID == 9)
                        {
                            control.lblChuyenQD.IsVisible = true;
                            control.spanChuyenQD.Text = data.NoiDungChuyenQuyetDinh;
                        }
                        else
                        {
                            control.lblChuyenQD.IsVisible = false;
                        }

                        // The minutes row is hidden at statuses 5, 6 and 7 even when SoBB is set.
                        // Its date shows both time and day, and is empty when null or MinValue.
                        if (!string.IsNullOrEmpty(data.SoBB) && data.TinhTrangID != 5 && data.TinhTrangID != 6 && data.TinhTrangID != 7)
                        {
                            control.lblSoBB.IsVisible = true;
                            control.spanSoBB.Text = data.SoBB;
                            control.spanNgayBB.Text = (data.NgayLapBB.HasValue && data.NgayLapBB != DateTime.MinValue) ? data.NgayLapBB?.ToString("HH:mm dd/MM/yyyy") : "";
                        }
                        else
                        {
                            control.lblSoBB.IsVisible = false;
                        }

                        // The handling row joins the violator name and the handling content with a
                        // dash. It is hidden at statuses 6 and 7.
                        if (!string.IsNullOrEmpty(data.NoiDungXuLy) && data.TinhTrangID != 6 && data.TinhTrangID != 7)
                        {
                            control.lblXuLyBB.IsVisible = true;
                            control.spanXuLyBB.Text = $"{data.TenChuViPham} - {data.NoiDungXuLy}";
                        }
                        else
                        {
                            control.lblXuLyBB.IsVisible = false;
                        }
                       
                        // These two report rows depend on NoiDungBaoCaoSauXL, which is not one of
                        // the six opening conditions. They only appear when another condition has
                        // already opened the block.
                        if (!string.IsNullOrEmpty(data.NoiDungBaoCaoSauXL))
                        {
                            control.lblNgayBaoCao.IsVisible = true;
                            control.lblBaoCaoSauXL.IsVisible = true;

                            control.spanNgayBaoCao.Text = (data.NgayBaoCaoSauXL.HasValue && data.NgayBaoCaoSauXL != DateTime.MinValue) ? data.NgayBaoCaoSauXL?.ToString("HH:mm dd/MM/yyyy") : "";
                            control.spanBaoCaoSauXL.Text= $"{data.TenNguoiBaoCao} - {data.NoiDungBaoCaoSauXL}";

                            // The heading text before the report changes with the status. Status 4
                            // gets the first wording and all other statuses get the second.
                            control.spanBaoCao.Text = (data.TinhTrangID == 4) ? "Nội dung phản hồi" : "Nội dung xử lý: ";
                        }
                        else
                        {
                            control.lblNgayBaoCao.IsVisible = false;
                            control.lblBaoCaoSauXL.IsVisible = false;
                        }

                        if (!string.IsNullOrEmpty(data.SoQD) && data.TinhTrangID != 5)
                        {
                            control.lblSoQD.IsVisible = true;
                            control.spanSoQD.Text = data.SoQD;
                            // The decision date uses a date-only format with a leading space and
                            // no time, unlike the other dates in this view.
                            control.spanNgayQD.Text = (data.NgayLapQD.HasValue && data.NgayLapQD != DateTime.MinValue) ? data.NgayLapQD?.ToString(" dd/MM/yyyy") : "";
                        }
                        else
                        {
                            control.lblSoQD.IsVisible = false;
                        }

                        // The feedback stack shows when NguoiPhanHoi is set. Its text follows the
                        // same pattern as the transfer row: name, then the time in brackets, then
                        // the content.
                        if (!string.IsNullOrEmpty(data.NguoiPhanHoi))
                        {
                            control.stackPhanHoi.IsVisible = true;
                            if (!string.IsNullOrEmpty(data.NguoiPhanHoi))
                            {
                                var thoiGianPhanHoi = (data.ThoiGianPhanHoi.HasValue && data.ThoiGianPhanHoi != DateTime.MinValue) ? data.ThoiGianPhanHoi?.ToString("HH:mm dd/MM/yyyy") : "";
                                control.spanPhanHoi.Text = $"{data.NguoiPhanHoi} ( {thoiGianPhanHoi} ) - {data.NoiDungPhanHoi}";
                            }
                            else { control.lblPhanHoi.IsVisible = false; }                       
                        }
                        else
                        {
                            control.stackPhanHoi.IsVisible = false;
                        }
                    }
                    else
                    {
                        control.noiDungXuLy.IsVisible = false;
                    }
                    
                    // Each of the three media slots is shown only when its URL is non-empty. An
                    // mp4 link is shown as a placeholder image, while the tap handlers still send
                    // the raw URL.
                    if (!string.IsNullOrEmpty(data.URL1))
                    {
                        control.imgURL1.IsVisible = true;
                        control.imgURL1.Source = ImagevsVideoConverter(data.URL1);
                    }
                    else
                    {
                        control.imgURL1.IsVisible = false;
                    }

                    if (!string.IsNullOrEmpty(data.URL2))
                    {
                        control.imgURL2.IsVisible = true;
                        control.imgURL2.Source = ImagevsVideoConverter(data.URL2); 
                    }
                    else
                    {
                        control.imgURL2.IsVisible = false;
                    }

                    if (!string.IsNullOrEmpty(data.URL3))
                    {
                        control.imgURL3.IsVisible = true;
                        control.imgURL3.Source = ImagevsVideoConverter(data.URL3);
                    }
                    else
                    {
                        control.imgURL3.IsVisible = false;
                    }

                    // The status name and its color come from separate fields. Color is taken from
                    // TinhTrangID through TinhTrangColor.
                    control.lblTinhTrang.Text = data.TenTinhTrang;
                    control.lblTinhTrang.TextColor = TinhTrangColor(data.TinhTrangID);

                    // The report time is formatted only when present and not MinValue; otherwise
                    // the span is set to empty text.
                    control.spanThoiGian.Text = (data.ThoiGianPhanAnh.HasValue && data.ThoiGianPhanAnh != DateTime.MinValue) ? data.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy") : "";
                }
            }
        }

        /// <summary>
        /// A true value colors both the icon and the text yellow, and false colors them white. This
        /// callback does not make the labels visible; that happens when a non-null QuanTamTapped
        /// command is assigned.
        /// </summary>
        private static void IsQuanTamPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ChiTietVPTTView;
            if (control != null && newValue != null)
            {
                var _isQuantam = (bool)newValue;
                control.lblQuanTamIcon.TextColor = QuanTamColor(_isQuantam);
                control.lblQuanTamText.TextColor = QuanTamColor(_isQuantam);
            }
            else
            {
                control.lblQuanTamIcon.IsVisible = false;
                control.lblQuanTamText.IsVisible = false;
            }
        }

        /// <summary>
        /// Assigning a non-null command reveals the follow icon and text. Assigning null leaves
        /// their visibility unchanged.
        /// </summary>
        private static void QuanTamTappedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as ChiTietVPTTView;
            if (control != null && newValue != null)
            {
                control.lblQuanTamIcon.IsVisible = true;
                control.lblQuanTamText.IsVisible = true;
            }
        }

        /// <summary>
        /// Maps status IDs to four application resource colors: 1, 6, 7 and 14 give blue; 2 and 9
        /// give orange; 3, 4, 5, 10 and 15 give green. A null ID, and any ID not listed, falls
        /// through to red. Each color must exist under its key in Application.Current.Resources.
        /// </summary>
        internal static Color TinhTrangColor(long? tinhTrangID)
        {
            if (tinhTrangID == 1 || 
                tinhTrangID == 6 ||
                tinhTrangID == 7 || 
                tinhTrangID == 14)
            {
                return (Color)Xamarin.Forms.Application.Current.Resources["ColorBlue"];
            }
            else if (tinhTrangID == 2 || tinhTrangID == 9)
            {
                return (Color)Xamarin.Forms.Application.Current.Resources["ColorOrange"];
            }
            else if (tinhTrangID == 3 ||
                tinhTrangID == 4 ||
                tinhTrangID == 5 ||
                tinhTrangID == 10 ||
                tinhTrangID == 15)
            {
                return (Color)Xamarin.Forms.Application.Current.Resources["ColorGreen"];
            }
            else
            {
                return (Color)Xamarin.Forms.Application.Current.Resources["ColorRed"];
            }
        }

        /// <summary>
        /// A null flag is treated as false and gives white.
        /// </summary>
        private static Color QuanTamColor(bool? isQuantam)
        {
            if (isQuantam == true)
            {
                return Color.Yellow;
            }
            else
            {
                return Color.White;
            }
        }

        /// <summary>
        /// Matches "mp4" anywhere in the string, and the match is case-sensitive. So "clip.mp4"
        /// gives the placeholder, while "clip.MP4" is returned unchanged. Callers pass only
        /// non-empty strings.
        /// </summary>
        private static string ImagevsVideoConverter(string url)
        {
            if (url.LastIndexOf("mp4") != -1)
            {
                return "VideoClip.png";
            }
            else return url;
        }


        /// <summary>
        /// The command runs with a null parameter. The host's command must work out the record from
        /// its own state.
        /// </summary>
        private void QuanTam_Tapped(object sender, EventArgs e)
        {
            if (QuanTamTapped != null)
            {
                QuanTamTapped.Execute(null);
            }
        }

        /// <summary>
        /// The three file handlers share XemTapTinTapped and differ only in which field they send.
        /// This one sends FileBB, and an empty path means the tap is ignored.
        /// </summary>
        private void lblSoBB_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var data = ItemVPTTSource?.FileBB;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(data))
            {
                XemTapTinTapped.Execute(data);
            }
        }

        /// <summary>
        /// Sends the post-processing report file path to the shared file command.
        /// </summary>
        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var data = ItemVPTTSource?.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(data))
            {
                XemTapTinTapped.Execute(data);
            }
        }

        /// <summary>
        /// Sends the decision file path to the shared file command.
        /// </summary>
        private void lblSoQD_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var data = ItemVPTTSource?.FileQD;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(data))
            {
                XemTapTinTapped.Execute(data);
            }
        }

        private void imgURL1_Tapped(object sender, EventArgs e)
        {
            var data = ItemVPTTSource?.URL1;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(data))
            {
                // Vitri is the slot index 0 to 2, and Url is the unconverted URL. The payload's
                // type is anonymous, so a receiver cannot cast to it and must read Vitri and Url
                // by name.
                object param = new { Vitri = 0, Url = data };
                XemMediaTapped?.Execute(param);
            }
        }
        /// <summary>
        /// Same payload shape as the first slot, with Vitri 1 and the raw URL2.
        /// </summary>
        private void imgURL2_Tapped(object sender, EventArgs e)
        {
            var data = ItemVPTTSource?.URL2;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(data))
            {
                object param = new { Vitri = 1, Url = data };
                XemMediaTapped?.Execute(param);
            }
        }
        /// <summary>
        /// Same payload shape as the first slot, with Vitri 2 and the raw URL3.
        /// </summary>
        private void imgURL3_Tapped(object sender, EventArgs e)
        {
            var data = ItemVPTTSource?.URL3;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(data))
            {
                object param = new { Vitri = 2, Url = data };
                XemMediaTapped?.Execute(param);
            }
        }
    }
}

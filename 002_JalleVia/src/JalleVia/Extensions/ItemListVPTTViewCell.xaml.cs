/*
 * A Xamarin.Forms list cell shows one ListTraCuuViPham record and turns taps into commands
 * supplied by the page. Assigning ItemVPTTSource fills the XAML-named labels, image and frames.
 * Sections for minutes, decision, post-handling report, forwarding and response are shown only
 * when their text is non-empty. The flags IsXuLy, IsNoiDungPhanAnh and a non-null TappedChat
 * switch individual controls on. Button and label tap handlers pass the current record, or one of
 * its file strings, to the matching ICommand when that command is present.
 */
using JalleVia.Models.VPTT;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemListVPTTViewCell : ViewCell
    {
        public ItemListVPTTViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shown through btnXuLy: on each new value, IsXuLyPropertyChanged copies the flag to that
        /// button's IsVisible.
        /// </summary>
        public bool IsXuLy
        {
            get => (bool)GetValue(IsXuLyProperty);
            set => SetValue(IsXuLyProperty, value);
        }
        /// <summary>
        /// Copies a new non-null flag onto lblNoiDungPA.IsVisible and does nothing else. The
        /// summary text itself is built only in ItemVPTTSourcePropertyChanged.
        /// </summary>
        private static void IsNoiDungPhanAnhPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var itemVPHC = bindable as ItemListVPTTViewCell;
            if (itemVPHC != null && newValue != null)
            {
                var isNoiDungPhanAnh = (bool)newValue;
                itemVPHC.lblNoiDungPA.IsVisible = isNoiDungPhanAnh;
            }
        }
        /// <summary>
        /// Read while the record is rendered, so it must already be true when ItemVPTTSource is
        /// assigned for the summary text to be built. Setting it afterwards only toggles the
        /// label's visibility.
        /// </summary>
        public bool IsNoiDungPhanAnh
        {
            get => (bool)GetValue(IsNoiDungPhanAnhProperty);
            set => SetValue(IsNoiDungPhanAnhProperty, value);
        }

        /// <summary>
        /// Also the parameter passed to the chat, detail and handling commands.
        /// </summary>
        public ListTraCuuViPham ItemVPTTSource
        {
            get => (ListTraCuuViPham)GetValue(ItemVPTTSourceProperty);
            set => SetValue(ItemVPTTSourceProperty, value);
        }

        /// <summary>
        /// A non-null command makes btnChat visible through TappedChatPropertyChanged.
        /// </summary>
        public ICommand TappedChat
        {
            get => (ICommand)GetValue(TappedChatProperty);
            set => SetValue(TappedChatProperty, value);
        }
        public ICommand TappedChiTiet
        {
            get => (ICommand)GetValue(TappedChiTietProperty);
            set => SetValue(TappedChiTietProperty, value);
        }

        public ICommand TappedXuLy
        {
            get => (ICommand)GetValue(TappedXuLyProperty);
            set => SetValue(TappedXuLyProperty, value);
        }
        /// <summary>
        /// Receives a file string (FileBB, FileQD or URLBaoCaoSauXL) rather than the whole record.
        /// </summary>
        public ICommand XemTapTinTapped
        {
            get => (ICommand)GetValue(XemTapTinTappedProperty);
            set => SetValue(XemTapTinTappedProperty, value);
        }


        /// <summary>
        /// A null new value is ignored, so the button keeps its previous visibility.
        /// </summary>
        private static void IsXuLyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var itemVPHC = bindable as ItemListVPTTViewCell;
            if (itemVPHC != null && newValue != null)
            {
                var isXuLy = (bool)newValue;

                itemVPHC.btnXuLy.IsVisible = isXuLy;

            }
        }
        /// <summary>
        /// A cell can be reused for another record, so every optional section sets IsVisible both
        /// ways instead of only showing it. A null value, or one that is not a ListTraCuuViPham,
        /// leaves the previous content in place.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var itemVPHC = bindable as ItemListVPTTViewCell;
            if (itemVPHC != null && newValue != null)
            {
                var itemSource = (newValue as ListTraCuuViPham);
                if (itemSource != null)
                {
                    // A video URL is replaced by a local placeholder image name; any other URL, or
                    // null, is used as the image source unchanged.
                    itemVPHC.imgURL.Source = ImagevsVideoConverter(itemSource.URL1);
                    itemVPHC.lblViTri.Text = itemSource.ViTri;
                    itemVPHC.lblTenLoaiVP.Text = itemSource.TenLoaiViPham;
                    // A null time or DateTime.MinValue is treated as missing and gives an empty
                    // string; otherwise the format is hour:minute then day/month/year.
                    itemVPHC.lblThoiGian.Text = itemSource.ThoiGianPhanAnh != null && itemSource.ThoiGianPhanAnh != DateTime.MinValue ? itemSource.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy") : "";
                    itemVPHC.lblTinhTrang.Text = itemSource.TenTinhTrang;
                    itemVPHC.frameTinhTrang.BackgroundColor = TinhTrangColor(itemSource.TinhTrangID);

                    // The minutes line appears only with a non-empty SoBB. lblfileBB then shows a
                    // single glyph character that the user taps to open FileBB.
                    if (!string.IsNullOrEmpty(itemSource.SoBB))
                    {
                        // The minutes date carries the time of day. The decision date in the next
                        // block carries only day/month/year, and both become empty when the date
                        // is missing.
                        var ngay = itemSource.NgayLapBB != null && itemSource.NgayLapBB != DateTime.MinValue ? "( " + itemSource.NgayLapBB?.ToString("HH:mm dd/MM/yyyy") + " )" : "";
                        itemVPHC.lblSoBB.Text = "Số biên bản: " + itemSource.SoBB + " " + ngay;
                        itemVPHC.lblfileBB.Text = '\ue226'.ToString();
                        itemVPHC.lblSoBB.IsVisible = true;
                        itemVPHC.lblfileBB.IsVisible = true;
                    }
                    else
                    {
                        itemVPHC.lblSoBB.IsVisible = false;
                        itemVPHC.lblfileBB.IsVisible = false;
                    }
                    if (!string.IsNullOrEmpty(itemSource.SoQD))
                    {
                        var ngay = itemSource.NgayLapQD != null && itemSource.NgayLapQD != DateTime.MinValue ? "( " + itemSource.NgayLapQD?.ToString("dd/MM/yyyy") + " )" : "";
                        itemVPHC.lblSoQD.Text = "Số quyết định: " + itemSource.SoQD + " " + ngay;
                        itemVPHC.lblfileQD.Text = '\ue226'.ToString();
                        itemVPHC.lblSoQD.IsVisible = true;
                        itemVPHC.lblfileQD.IsVisible = true;
                    }
                    else
                    {
                        itemVPHC.lblSoQD.IsVisible = false;
                        itemVPHC.lblfileQD.IsVisible = false;
                    }
                    // The report line joins reporter name and content with " - ". An empty
                    // TenNguoiBaoCao still leaves the separator in front.
                    if (!string.IsNullOrEmpty(itemSource.NoiDungBaoCaoSauXL))
                    {
                        itemVPHC.lblBaoCaoSauXL.Text = itemSource.TenNguoiBaoCao + " - " + itemSource.NoiDungBaoCaoSauXL;
                        itemVPHC.lblfileBCSauXL.Text = '\ue226'.ToString();
                        itemVPHC.lblBaoCaoSauXL.IsVisible = true;
                        itemVPHC.lblfileBCSauXL.IsVisible = true;
                    }
                    else
                    {
                        itemVPHC.lblBaoCaoSauXL.IsVisible = false;
                        itemVPHC.lblfileBCSauXL.IsVisible = false;
                    }

                    // Needs both non-empty content and the IsNoiDungPhanAnh flag. The first span
                    // is bold at the app-wide SizeNormal resource size, which must exist and be a
                    // double or the cast throws.
                    if (!string.IsNullOrEmpty(itemSource.NoiDungPhanAnh) && itemVPHC.IsNoiDungPhanAnh)
                    {
                        FormattedString formattedString = new FormattedString();
                        formattedString.Spans.Add(new Span
                        {
                            Text = "Nội dung phản ánh: ",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = (double)Application.Current.Resources["SizeNormal"]
                        });
                        formattedString.Spans.Add(new Span { Text = itemSource.NoiDungPhanAnh });
                        itemVPHC.lblNoiDungPA.FormattedText = formattedString;
                        itemVPHC.stlNoiDungPA.IsVisible = true;
                        itemVPHC.lblNoiDungPA.IsVisible = true;
                    }
                    else
                    {
                        itemVPHC.lblNoiDungPA.IsVisible = false;
                    }


                    // With an empty time, the forwarding text still keeps its brackets, giving
                    // "name (  ) - content". The response block below follows the same pattern.
                    if (!string.IsNullOrEmpty(itemSource.NoiDungChuyen))
                    {
                        var ngay = itemSource.ThoiGianChuyen != null && itemSource.ThoiGianChuyen != DateTime.MinValue ? itemSource.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy") : "";
                        itemVPHC.spanChuyen.Text = itemSource.NguoiChuyen + " ( " + ngay + " ) - " + itemSource.NoiDungChuyen;
                        itemVPHC.gridChuyen.IsVisible = true;
                    }
                    else
                    {
                        itemVPHC.gridChuyen.IsVisible = false;
                    }
                    if (!string.IsNullOrEmpty(itemSource.NoiDungPhanHoi))
                    {
                        var ngay = itemSource.ThoiGianPhanHoi != null && itemSource.ThoiGianPhanHoi != DateTime.MinValue ? itemSource.ThoiGianPhanHoi?.ToString("HH:mm dd/MM/yyyy") : "";
                        itemVPHC.spanPhanHoi.Text = itemSource.NguoiPhanHoi + " ( " + ngay + " ) - " + itemSource.NoiDungPhanHoi;
                        itemVPHC.gridPhanHoi.IsVisible = true;
                    }
                    else
                    {
                        itemVPHC.gridPhanHoi.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only shows btnChat and never hides it, so assigning null later keeps the button visible.
        /// </summary>
        private static void TappedChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var itemVPHC = bindable as ItemListVPTTViewCell;
            if (itemVPHC != null && newValue != null)
            {
                itemVPHC.btnChat.IsVisible = true;
            }
        }

        /// <summary>
        /// Maps a status ID to an app resource colour. For example, 9 gives ColorOrange and 3 gives
        /// ColorGreen. A null ID, or any ID not listed, falls to ColorRed.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            switch (tinhTrangID)
            {
                case 1:
                case 6:
                case 7:
                case 12:
                    return (Color)Application.Current.Resources["ColorBlue"];

                case 2:
                case 9:
                    return (Color)Application.Current.Resources["ColorOrange"];

                case 3:
                case 4:
                case 5:
                case 10:
                    return (Color)Application.Current.Resources["ColorGreen"];

                default: return (Color)Application.Current.Resources["ColorRed"];
            }
        }
        /// <summary>
        /// Any occurrence of "mp4" in the URL counts as video, case-sensitively. For example,
        /// "a/clip.mp4" gives "VideoClip.png", while "photo.jpg" is returned as is.
        /// </summary>
        private static string ImagevsVideoConverter(string url)
        {
            if (url != null && url.LastIndexOf("mp4") != -1)
            {
                return "VideoClip.png";
            }
            else
            {
                return url;
            }
        }

        /// <summary>
        /// The command parameter is the record currently bound to the cell; nothing runs when no
        /// command is set.
        /// </summary>
        void btnChat_Clicked(System.Object sender, System.EventArgs e)
        {
            TappedChat?.Execute(ItemVPTTSource);
        }
        void btnChiTiet_Clicked(System.Object sender, System.EventArgs e)
        {
            TappedChiTiet?.Execute(ItemVPTTSource);
        }
        void btnXuLy_Clicked(System.Object sender, System.EventArgs e)
        {
            TappedXuLy?.Execute(ItemVPTTSource);
        }

        /// <summary>
        /// Nothing runs if the minutes file string is null or empty or no file command is set. The
        /// decision and report handlers below use the same guard on their own fields.
        /// </summary>
        void lblSoBB_XemTepTin_Tapped(System.Object sender, System.EventArgs e)
        {
            string item = ItemVPTTSource.FileBB;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(item))
            {
                XemTapTinTapped.Execute(item);
            }

        }

        void lblSoQD_XemTepTin_Tapped(System.Object sender, System.EventArgs e)
        {
            string item = ItemVPTTSource.FileQD;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(item))
            {
                XemTapTinTapped.Execute(item);
            }
        }

        void lblBaoCaoSauXL_XemTepTin_Tapped(System.Object sender, System.EventArgs e)
        {
            string item = ItemVPTTSource.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(item))
            {
                XemTapTinTapped.Execute(item);
            }

        }
    }
}

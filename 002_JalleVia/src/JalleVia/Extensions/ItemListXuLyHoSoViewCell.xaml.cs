/*
 * Renders one reported-issue record inside a list cell and turns taps on its controls into
 * commands supplied by the page. Setting ItemHoSoSource runs a static callback that fills the
 * image, content, time, status and field labels, shows the report or transfer rows according to
 * TinhTrangID, and colours the status frame. IsXuLy, TappedChat and TappedChiTiet decide which
 * buttons are visible. The click handlers hand the current item, or the report file URL, to the
 * bound ICommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Models.Main;
using System.Windows.Input;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemListXuLyHoSoViewCell : ViewCell
    {
        #region Bindable Properties
        /// <summary>
        /// Binds two-way by default. Its change callback is the only code that writes the item's
        /// data into the controls.
        /// </summary>
        public static BindableProperty ItemHoSoSourceProperty = BindableProperty.Create(
            propertyName: "ItemHoSoSource",
            returnType: typeof(ThongKePhanAnhHoSo_List),
            declaringType: typeof(ItemListXuLyHoSoViewCell),
            defaultValue: default(ThongKePhanAnhHoSo_List),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: ItemHoSoSourcePropertyChanged);

        public static readonly BindableProperty TappedChatProperty =
            BindableProperty.Create("TappedChat", typeof(ICommand),
            typeof(ItemListXuLyHoSoViewCell), null, propertyChanged: TappedChatPropertyChanged);

        public static readonly BindableProperty TappedChiTietProperty =
           BindableProperty.Create("TappedChiTiet", typeof(ICommand),
           typeof(ItemListXuLyHoSoViewCell), null, propertyChanged: TappedChiTietPropertyChanged);

        /// <summary>
        /// Has no change callback, so binding only this command does not show btnXuLy; that
        /// button's visibility comes from IsXuLy.
        /// </summary>
        public static readonly BindableProperty TappedXuLyProperty =
           BindableProperty.Create("TappedXuLy", typeof(ICommand),
           typeof(ItemListXuLyHoSoViewCell), null);

        public static readonly BindableProperty IsXuLyProperty =
               BindableProperty.Create("IsXuLy", typeof(bool),
               typeof(ItemListXuLyHoSoViewCell), false, propertyChanged: IsXuLyPropertyChanged);

        /// <summary>
        /// Has no change callback; the bound command receives the report file URL string, not the
        /// whole item.
        /// </summary>
        public static readonly BindableProperty XemTapTinTappedProperty =
           BindableProperty.Create("XemTapTinTapped", typeof(ICommand),
           typeof(ItemListVPTTViewCell), null);

        #endregion

        public ItemListXuLyHoSoViewCell()
        {
            // Creates the named controls (imgURL, lblNoiDung, btnXuLy and others) that the static
            // callbacks below dereference.
            InitializeComponent();
        }

        #region Properties
        public bool IsXuLy
        {
            get { return (bool)GetValue(IsXuLyProperty); }
            set { SetValue(IsXuLyProperty, value); }
        }

        public ThongKePhanAnhHoSo_List ItemHoSoSource
        {
            get { return (ThongKePhanAnhHoSo_List)GetValue(ItemHoSoSourceProperty); }
            set { SetValue(ItemHoSoSourceProperty, value); }
        }

        public ICommand TappedChat
        {
            get { return (ICommand)GetValue(TappedChatProperty); }
            set { SetValue(TappedChatProperty, value); }
        }

        public ICommand TappedChiTiet
        {
            get { return (ICommand)GetValue(TappedChiTietProperty); }
            set { SetValue(TappedChiTietProperty, value); }
        }

        public ICommand TappedXuLy
        {
            get { return (ICommand)GetValue(TappedXuLyProperty); }
            set { SetValue(TappedXuLyProperty, value); }
        }

        public ICommand XemTapTinTapped
        {
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Cells are reused, so each optional row is explicitly shown or hidden on every change,
        /// never left in its earlier state.
        /// </summary>
        private static void ItemHoSoSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gridItem = (ItemListXuLyHoSoViewCell)bindable;

            if (gridItem != null)
            {
                // A null item returns without touching any control, so the labels keep whatever
                // the previous item wrote.
                if(newValue !=null)
                {
                    var value = (ThongKePhanAnhHoSo_List)newValue;
                    if(value != null)
                    {
                        // When URL1 is empty the image source is cleared, so a reused cell does
                        // not keep the earlier item's picture.
                        if (!string.IsNullOrEmpty(value.URL1))
                        {
                            gridItem.imgURL.Source = ImagevsVideoConverter(value.URL1);
                        }
                        else
                        {
                            gridItem.imgURL.Source = null;
                        }

                        gridItem.lblNoiDung.Text = "Nội dung: " + value.NoiDungPhanAnh;
                        // A null time or DateTime.MinValue gives an empty label; any other time is
                        // written as 24-hour hour:minute followed by day/month/year.
                        gridItem.lblThoiGian.Text = value.ThoiGianPhanAnh == null || value.ThoiGianPhanAnh == DateTime.MinValue ? "" : value.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy");


                        gridItem.lblTinhTrang.Text = value.TenTinhTrang;

                        gridItem.spanLinhVuc.Text = value.TenLinhVuc;

                        // Status 15 fills the report row with the reporter's name and a fixed
                        // glyph character, which the user taps to open the file. Any other status
                        // hides the row.
                        if(value.TinhTrangID == 15)
                        {
                            gridItem.lblBaoCaoSauXL.Text = value.TenNguoiBaoCao;
                            gridItem.lblfileBCSauXL.Text = '\uE226'.ToString();

                            gridItem.gridBaoCao.IsVisible = true;
                        }
                        else
                        {
                            gridItem.gridBaoCao.IsVisible = false;
                        }

                        // Status 7 shows the transfer row only when NoiDungChuyen has text. For
                        // status 7 with empty content the row is hidden.
                        if(value.TinhTrangID == 7)
                        {
                            if (!string.IsNullOrEmpty(value.NoiDungChuyen))
                            {
                                var ngayChuyen = value.ThoiGianChuyen == null || value.ThoiGianChuyen == DateTime.MinValue ? "" : value.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy");
                                // Example: NguoiChuyen "A", no transfer time and NoiDungChuyen "X"
                                // make ngayChuyen empty, giving "A (  ) - X".
                                gridItem.spanChuyen.Text = value.NguoiChuyen + " ( " + ngayChuyen + " ) - " + value.NoiDungChuyen;
                                gridItem.gridChuyen.IsVisible = true;
                            }
                            else
                            {
                                gridItem.gridChuyen.IsVisible = false;
                            }
                        }
                        else
                        {
                            gridItem.gridChuyen.IsVisible = false;
                        }

                        // Recomputed for every item, so a reused cell never keeps the previous
                        // status colour.
                        gridItem.frameTinhTrang.BackgroundColor = TinhTrangColor(value.TinhTrangID);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up colours in the application's resource dictionary: 12 or 14 gives ColorBlue, 15
        /// gives ColorGreen, and any other value, including null, gives ColorRed.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            if(tinhTrangID != null)
            {
                if(tinhTrangID == 14 || tinhTrangID == 12)
                {
                    return (Color)Application.Current.Resources["ColorBlue"];
                }
                else if(tinhTrangID == 15)
                {
                    return (Color)Application.Current.Resources["ColorGreen"];
                }
            }

            return  (Color)Application.Current.Resources["ColorRed"];
        }

        /// <summary>
        /// Substitutes a placeholder image for any URL that contains "mp4" anywhere, not only as an
        /// extension. For example, "clip.mp4" becomes "VideoClip.png" and "photo.jpg" is returned
        /// unchanged. A null url makes the ?. expression null, which is not -1, so null also gets
        /// the placeholder.
        /// </summary>
        private static string ImagevsVideoConverter(string url)
        {
            if(url?.LastIndexOf("mp4") != -1)
            {
                return "VideoClip.png";
            }

            return url;
        }

        /// <summary>
        /// Unlike the command callbacks, this one hides btnXuLy as well as showing it, matching the
        /// bool value.
        /// </summary>
        private static void IsXuLyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gridItem = (ItemListXuLyHoSoViewCell)bindable;

            if (gridItem != null)
            {
                if (newValue != null)
                {
                    if((bool)newValue)
                    {
                        gridItem.btnXuLy.IsVisible = true;
                    }
                    else
                    {
                        gridItem.btnXuLy.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Only ever shows btnChiTiet: binding a command makes it visible, but setting the command
        /// back to null leaves it visible.
        /// </summary>
        private static void TappedChiTietPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gridItem = (ItemListXuLyHoSoViewCell)bindable;

            if (gridItem != null)
            {
                if (newValue != null)
                {
                    gridItem.btnChiTiet.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Same rule as for btnChiTiet: binding a command shows btnChat, and clearing the command
        /// does not hide it.
        /// </summary>
        private static void TappedChatPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var gridItem = (ItemListXuLyHoSoViewCell)bindable;

            if (gridItem != null)
            {
                if (newValue != null)
                {
                    gridItem.btnChat.IsVisible = true;
                }
            }
        }


        /// <summary>
        /// Passes the whole current item as the command parameter. CanExecute is not consulted, and
        /// an unbound command is simply skipped.
        /// </summary>
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            if (TappedChat != null) TappedChat.Execute(ItemHoSoSource);
        }

        /// <summary>
        /// Same pattern as the chat button: the item goes to TappedChiTiet if one is bound.
        /// </summary>
        private void btnChiTiet_Clicked(object sender, EventArgs e)
        {
            if (TappedChiTiet != null) TappedChiTiet.Execute(ItemHoSoSource);
        }

        /// <summary>
        /// Same pattern again: the item goes to TappedXuLy if one is bound.
        /// </summary>
        private void btnXuLy_Clicked(object sender, EventArgs e)
        {
            if (TappedXuLy != null) TappedXuLy.Execute(ItemHoSoSource);
        }

        /// <summary>
        /// Forwards only a non-empty URLBaoCaoSauXL, so the command never receives a null or empty
        /// string.
        /// </summary>
        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var urlBCSauXL = ItemHoSoSource.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(urlBCSauXL))
            {
                XemTapTinTapped.Execute(urlBCSauXL);
            }
        }

        #endregion
    }
}

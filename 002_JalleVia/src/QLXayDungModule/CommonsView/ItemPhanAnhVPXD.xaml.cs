/*
 * Displays one PhanAnhVPXD_TraCuu_Result record as a Xamarin.Forms item view and passes user taps
 * on to its host. Setting ItemVPTTSource runs a static property-changed callback. The callback
 * fills the image, location, time and type label, and shows or hides the reporter and content rows
 * depending on whether those strings are empty. The tap and click handlers take no action of their
 * own. They either execute a bound ICommand with the record or a URL, or raise an event with the
 * record as sender, so the host page decides the outcome.
 */
using FFImageLoading.Forms;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemPhanAnhVPXD : ContentView
    {
        #region Event
        public event EventHandler<List<string>> TappedShowListFile;
        public event EventHandler TappedXuLyEventHandler;
        /// <summary>
        /// Raised with the record as sender and a LoaiXuLy value that says which of the three file
        /// labels was tapped.
        /// </summary>
        public event EventHandler<LoaiXuLy> TappedShowDetailEventHandler;
        #endregion

        #region Properties

        public LoaiScreenXuLy LoaiScreen
        {
            get { return (LoaiScreenXuLy)GetValue(LoaiScreenProperty); }
            set { SetValue(LoaiScreenProperty, value); }
        }
        public PhanAnhVPXD_TraCuu_Result ItemVPTTSource
        {
            get { return (PhanAnhVPXD_TraCuu_Result)GetValue(ItemVPTTSourceProperty); }
            set { SetValue(ItemVPTTSourceProperty, value); }
        }
        public ICommand TappedChiTiet
        {
            get { return (ICommand)GetValue(TappedChiTietProperty); }
            set { SetValue(TappedChiTietProperty, value); }
        }
        public ICommand XemTapTinTapped
        {
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }
        public ICommand ChatTapped
        {
            get { return (ICommand)GetValue(ChatTappedProperty); }
            set { SetValue(ChatTappedProperty, value); }
        }
        public ICommand XemTapTinAlfrescoTapped
        {
            get { return (ICommand)GetValue(XemTapTinAlfrescoTappedProperty); }
            set { SetValue(XemTapTinAlfrescoTappedProperty, value); }
        }

        /// <summary>
        /// Registered with ItemVPTTSourcePropertyChanged, so every new value rebuilds the visible
        /// fields.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create("ItemVPTTSource", typeof(PhanAnhVPXD_TraCuu_Result), typeof(ItemPhanAnhVPXD), null, BindingMode.TwoWay, null, ItemVPTTSourcePropertyChanged, null, null, null);
        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create(nameof(TappedChiTiet), typeof(ICommand), typeof(ItemPhanAnhVPXD), null, BindingMode.OneWay);
        public static readonly BindableProperty ChatTappedProperty = BindableProperty.Create(nameof(ChatTapped), typeof(ICommand), typeof(ItemPhanAnhVPXD), null, BindingMode.OneWay);
        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ItemPhanAnhVPXD), null, BindingMode.OneWay);
        public static readonly BindableProperty LoaiScreenProperty = BindableProperty.Create(nameof(LoaiScreen), typeof(LoaiScreenXuLy), typeof(ItemPhanAnhVPXD), null, BindingMode.OneWay);

        public static readonly BindableProperty XemTapTinAlfrescoTappedProperty =
            BindableProperty.Create(nameof(XemTapTinAlfrescoTapped), typeof(ICommand), typeof(ItemPhanAnhVPXD), null, BindingMode.TwoWay);
        #endregion
        public ItemPhanAnhVPXD()
        {
            // Set before InitializeComponent so that XAML referring to this resource key finds it
            // when the markup loads; alpha 125 of 255 gives a roughly half-transparent dark gray.
            Resources["ColorTransparentBlack"] = Color.FromRgba(33, 33, 33, 125);

            InitializeComponent();
        }
        #region private methods
        /// <summary>
        /// Static because BindableProperty callbacks receive the owning view as the bindable
        /// argument, which is cast back to reach the named controls.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ItemPhanAnhVPXD)bindable;
            var itemSelected = newValue as PhanAnhVPXD_TraCuu_Result;
            // Only a non-null record updates the controls; setting null leaves them showing the
            // previous record. A null or empty ListURLFilePhanAnh makes the image source null.
            if (itemSelected != null)
            {
                //Image Source
                view.imgURL.Source = itemSelected.ListURLFilePhanAnh?.FirstOrDefault();
                view.lblViTri.Text = itemSelected.ViTri;
                // Gives 24-hour time followed by day/month/year, with "/" replaced by the current
                // culture's date separator.
                view.lblThoiGian.Text = itemSelected.ThoiGianPhanAnh.ToString("HH:mm dd/MM/yyyy");
                view.lblLoaiPhanAnh.Text = itemSelected.TenLoaiViPham;
                view.lblLoaiPhanAnh.TextColor = ColorCommand.LoaiViPhamByMaLoai(itemSelected.MaLoaiViPham);

                // The icon and the label are toggled together, so the icon never appears without
                // reporter text.
                if (!string.IsNullOrEmpty(itemSelected.ThongTinNguoiPhanAnh))
                {
                    view.lblThongTinNguoiPhanAnh.Text = itemSelected.ThongTinNguoiPhanAnh;
                    view.iconThongTinNguoiPhanAnh.IsVisible = true;
                    view.lblThongTinNguoiPhanAnh.IsVisible = true;
                }
                else
                {
                    view.iconThongTinNguoiPhanAnh.IsVisible = false;
                    view.lblThongTinNguoiPhanAnh.IsVisible = false;
                }

                if (!string.IsNullOrEmpty(itemSelected.NoiDungPhanAnh))
                {
                    view.lblNoiDung.Text = itemSelected.NoiDungPhanAnh;
                    view.lblNoiDung.IsVisible = true;
                }
                else
                {
                    view.lblNoiDung.IsVisible = false;
                }
            }
        }

        private void XemTepTinPhanAnh_Tapped(object sender, EventArgs e)
        {

            // Uses the single UrlFilePhanAnh, not the list shown in the image. The command runs
            // only when it is bound and the URL is non-empty.
            if (ItemVPTTSource == null) return;
            var url = ItemVPTTSource?.UrlFilePhanAnh;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
                XemTapTinTapped.Execute(url);
        }
        #endregion

        private void btnChat_Clicked(object sender, EventArgs e)
        {
            // The whole record is passed as the command parameter, so the command receives null if
            // no record is bound.
            if (ChatTapped != null)
                ChatTapped.Execute(ItemVPTTSource);
        }

        private void btnChiTiet_Clicked(object sender, EventArgs e)
        {
            if (TappedChiTiet != null)
                TappedChiTiet.Execute(ItemVPTTSource);
        }

        private void btnXuLy_Clicked(object sender, EventArgs e)
        {
            // The sender is the record, not this view, so subscribers must cast sender to get the
            // data.
            TappedXuLyEventHandler?.Invoke(ItemVPTTSource, e);
        }

        private void lblQuyetDinh_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // The three label handlers differ only in the LoaiXuLy value they send.
            TappedShowDetailEventHandler?.Invoke(ItemVPTTSource, LoaiXuLy.LapQuyetDinh);
        }

        private void lblBienBan_XemTepTin_Tapped(object sender, EventArgs e)
        {
            TappedShowDetailEventHandler?.Invoke(ItemVPTTSource, LoaiXuLy.LapBienBan);
        }

        private void lblXLTaiCho_XemTepTin_Tapped(object sender, EventArgs e)
        {
            TappedShowDetailEventHandler?.Invoke(ItemVPTTSource, LoaiXuLy.XuLyTaiCho);
        }

        private void XemTapTinAlfresco_Tapped(object sender, EventArgs e)
        {
            // Expects TappedEventArgs whose Parameter is a string, normally set by the gesture's
            // CommandParameter. Other argument types throw a NullReferenceException here, and a
            // non-string parameter throws an InvalidCastException.
            string url = (string)(e as TappedEventArgs).Parameter;
            XemTapTinAlfrescoTapped?.Execute(url);
        }

        private void lblNoiDung_Tapped(object sender, EventArgs e)
        {
            // Switching to WordWrap lets the full content show. Nothing here switches it back, so
            // the text stays expanded for this view.
            lblNoiDung.LineBreakMode = LineBreakMode.WordWrap;
        }
    }
}

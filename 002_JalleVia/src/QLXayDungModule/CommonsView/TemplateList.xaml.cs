/*
 * A reusable row view that shows one PhanAnhVPXD_TraCuu_Result and passes the user's taps back to
 * whoever hosts it. Bindable properties carry the item, the commands and the flags in from the
 * host. Setting the item runs a static change callback that fills the labels and the status
 * colour. Each tap handler hands the current item, or a file URL read from it, to a bound command.
 * The process button instead raises a plain event. Commands that are not bound are skipped, so
 * taps on them do nothing.
 */
using Xamarin.Forms;
using ShareXayDung.Models;
using System;
using QLXayDungModule.Utils;
using QLXayDungModule.Models;
using System.Windows.Input;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemplateList : ContentView
    {
        /// <summary>
        /// Raised by the process button with the bound item as the sender instead of this view, so
        /// handlers get the data directly; the sender is null if no item is set.
        /// </summary>
        public event EventHandler TappedXuLyEventHandler;

        public TemplateList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered with ItemVPTTSourcePropertyChanged as its change callback, so every new value
        /// refreshes the labels at once.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create(nameof(ItemVPTTSource), typeof(PhanAnhVPXD_TraCuu_Result), typeof(TemplateList), null, BindingMode.TwoWay, null, ItemVPTTSourcePropertyChanged);

        public bool IsXuLy
        {
            get { return (bool)GetValue(IsXuLyProperty); }
            set { SetValue(IsXuLyProperty, value); }
        }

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

        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create(nameof(TappedChiTiet), typeof(ICommand), typeof(TemplateList), null, BindingMode.OneWay);
        public ICommand TappedChiTiet
        {
            get { return (ICommand)GetValue(TappedChiTietProperty); }
            set { SetValue(TappedChiTietProperty, value); }
        }

        public static readonly BindableProperty ChatTappedProperty = BindableProperty.Create(nameof(ChatTapped), typeof(ICommand), typeof(TemplateList), null, BindingMode.OneWay);
        public ICommand ChatTapped
        {
            get { return (ICommand)GetValue(ChatTappedProperty); }
            set { SetValue(ChatTappedProperty, value); }
        }

        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(TemplateList), null, BindingMode.OneWay);
        public ICommand XemTapTinTapped
        {
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }

        public static readonly BindableProperty LoaiScreenProperty = BindableProperty.Create(nameof(LoaiScreen), typeof(LoaiScreenXuLy), typeof(TemplateList), null, BindingMode.OneWay);

        /// <summary>
        /// Defaults to true when the host does not bind it.
        /// </summary>
        public static readonly BindableProperty IsXuLyProperty = BindableProperty.Create(nameof(IsXuLy), typeof(bool), typeof(TemplateList), true, BindingMode.OneWay);

        /// <summary>
        /// Copies the item's fields into the labels each time the bound item changes. A value that
        /// is not a PhanAnhVPXD_TraCuu_Result, including null, leaves the labels as they were.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (TemplateList)bindable;
            var item = newValue as PhanAnhVPXD_TraCuu_Result;
            if(item != null)
            {
                control.lblViTri.Text = item.ViTri;
                // Shows a 24-hour time first, then day/month/year; the '/' in a custom .NET format
                // string becomes the current culture's date separator.
                control.lblThoiGian.Text = item.ThoiGianPhanAnh.ToString("HH:mm dd/MM/yyyy");
                // The frame colour comes from the status ID through ColorCommand, so every status
                // shows in its own colour.
                control.frameTinhTrang.BackgroundColor = ColorCommand.TinhTrangByID(item.TinhTrangID);

                if (!string.IsNullOrEmpty(item.NoiDungPhanAnh))
                {
                    control.lblNoiDung.Text = item.NoiDungPhanAnh;
                    control.lblNoiDung.IsVisible = true;
                }
                else
                {
                    // The text is cleared as well as hidden, so the previous item's content does
                    // not stay in the label when the item is replaced.
                    control.lblNoiDung.Text = string.Empty;
                    control.lblNoiDung.IsVisible = false;
                }
            }

        }

        void btnChat_Clicked(object sender, System.EventArgs e)
        {
            if (ChatTapped != null)
            {
                // The item is the command parameter and may be null if the host has not set one
                // yet.
                ChatTapped.Execute(ItemVPTTSource);
            }
        }

        void btnChiTiet_Clicked(object sender, System.EventArgs e)
        {
            if (TappedChiTiet != null)
            {
                TappedChiTiet.Execute(ItemVPTTSource);
            }
        }

        void btnXuLy_Clicked(object sender, System.EventArgs e)
        {
            TappedXuLyEventHandler?.Invoke(ItemVPTTSource, e);
        }

        void lblSoBB_XemTepTin_Tapped(object sender, System.EventArgs e)
        {
            // With no item or no file, the URL is null or empty and no command runs.
            var url = ItemVPTTSource?.FileBB;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
            {
                XemTapTinTapped.Execute(url);
            }
        }

        void lblXLTaiCho_XemTepTin_Tapped(object sender, System.EventArgs e)
        {
            // This works like the handler above but opens the on-site handling file instead of the
            // report file, through the same command.
            var url = ItemVPTTSource?.FileXLTaiCho;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(url))
            {
                XemTapTinTapped.Execute(url);
            }
        }
    }
}

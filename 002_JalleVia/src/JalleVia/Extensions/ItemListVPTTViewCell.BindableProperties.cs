/*
 * Declares the bindable properties of a list cell: the bound record, four commands and two flags.
 * Three of them register change handlers, which run when their value changes; the other three only
 * hold values for bindings to read.
 */
using JalleVia.Commons;
using JalleVia.Models.VPTT;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    public partial class ItemListVPTTViewCell : ViewCell
    {
        #region Source
        /// <summary>
        /// Binds two-way with a null default, and each new ListTraCuuViPham record goes through
        /// ItemVPTTSourcePropertyChanged.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create("ItemVPTTSource", typeof(ListTraCuuViPham), typeof(ItemListVPTTViewCell), null, BindingMode.TwoWay, null, ItemVPTTSourcePropertyChanged);

        /// <summary>
        /// This is the only command with a change handler, TappedChatPropertyChanged.
        /// </summary>
        public static readonly BindableProperty TappedChatProperty = BindableProperty.Create("TappedChat", typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay, null, TappedChatPropertyChanged);

        /// <summary>
        /// With no change handler, this command and the next two are only stored for bindings to
        /// read.
        /// </summary>
        public static readonly BindableProperty TappedChiTietProperty = BindableProperty.Create("TappedChiTiet", typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);

        public static readonly BindableProperty TappedXuLyProperty = BindableProperty.Create("TappedXuLy", typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);

        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create("XemTapTinTapped", typeof(ICommand), typeof(ItemListVPTTViewCell), null, BindingMode.OneWay);

        /// <summary>
        /// Defaults to false, while IsXuLy below defaults to true.
        /// </summary>
        public static readonly BindableProperty IsNoiDungPhanAnhProperty = BindableProperty.Create("IsNoiDungPhanAnh", typeof(bool), typeof(ItemListVPTTViewCell), false, BindingMode.OneWay, null, IsNoiDungPhanAnhPropertyChanged);

        public static readonly BindableProperty IsXuLyProperty = BindableProperty.Create("IsXuLy", typeof(bool), typeof(ItemListVPTTViewCell), true, BindingMode.OneWay, null, IsXuLyPropertyChanged);
        #endregion
    }
}

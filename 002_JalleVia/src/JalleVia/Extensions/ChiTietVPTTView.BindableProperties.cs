/*
 * Declares the bindable properties of this partial view: a ViPhamDetail item, three command slots
 * and two boolean flags. Changes to the item, QuanTamTapped, IsQuanTam and IsPAHS run static
 * change callbacks, while the two viewing commands are only stored.
 */
using System.Windows.Input;
using JalleVia.Models.VPTT;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{	
	public partial class ChiTietVPTTView : ContentView
	{
        // Vi pham nguoi dan
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create(nameof(ItemVPTTSource), typeof(ViPhamDetail), typeof(ChiTietVPTTView), null, BindingMode.TwoWay, null, propertyChanged: ItemVPTTSourcePropertyChanged);

        /// <summary>
        /// One-way with no change callback, so the view only reads this command from the binding
        /// source and never writes it back.
        /// </summary>
        public static readonly BindableProperty XemMediaTappedProperty = BindableProperty.Create(nameof(XemMediaTapped), typeof(ICommand), typeof(ChiTietVPTTView), null, BindingMode.OneWay, null, null);

        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ChiTietVPTTView), null, BindingMode.OneWay, null, null);

        /// <summary>
        /// Two-way mode lets a command assigned on the view flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty QuanTamTappedProperty = BindableProperty.Create(nameof(QuanTamTapped), typeof(ICommand), typeof(ChiTietVPTTView), null, BindingMode.TwoWay, null, propertyChanged: QuanTamTappedPropertyChanged);
        
        public static readonly BindableProperty IsQuanTamProperty = BindableProperty.Create(nameof(IsQuanTam), typeof(bool), typeof(ChiTietVPTTView), null, BindingMode.OneWay, null, propertyChanged: IsQuanTamPropertyChanged);
        /// <summary>
        /// Starts as false until a binding supplies a value.
        /// </summary>
        public static readonly BindableProperty IsPAHSProperty = BindableProperty.Create(nameof(IsPAHS), typeof(bool), typeof(ChiTietVPTTView), false, BindingMode.OneWay, null, propertyChanged: IsPAHSPropertyChanged);
	}

}

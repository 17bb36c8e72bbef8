/*
 * Stores one report result, a flag and two commands as bindable values for the compiled layout
 * built in the constructor. None of the four properties registers a change callback, so setting
 * them runs no code here, and anything that reacts to them does so through the layout's bindings.
 */
using ShareXayDung.Models;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    /// <summary>
    /// A construction report in full (ItemVPTTSource): place, time, kind, reporter, content, status
    /// and files, each file opened by XemTapTinTapped; its decisions too while IsShowThongTinQD.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnhVPXD : ContentView
    {
        /// <summary>
        /// The whole detail result is one object, so changing a field inside it does not notify
        /// through this property; only assigning a different object does.
        /// </summary>
        public static readonly BindableProperty ItemVPTTSourceProperty = BindableProperty.Create(nameof(ItemVPTTSource), typeof(PhanAnhVPXD_ChiTiet_Result), typeof(ChiTietPhanAnhVPXD));
        /// <summary>
        /// The default is true, so a page has to set false on purpose to turn the decision details
        /// off.
        /// </summary>
        public static readonly BindableProperty IsShowThongTinQDProperty = BindableProperty.Create(nameof(IsShowThongTinQD), typeof(bool), typeof(ChiTietPhanAnhVPXD), true);
        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ChiTietPhanAnhVPXD));
        /// <summary>
        /// Both commands have no default and stay null until a page binds or assigns them.
        /// </summary>
        public static readonly BindableProperty XemTapTinAlfrescoTappedProperty = BindableProperty.Create(nameof(XemTapTinAlfrescoTapped), typeof(ICommand), typeof(ChiTietPhanAnhVPXD));

        public PhanAnhVPXD_ChiTiet_Result ItemVPTTSource { get => (PhanAnhVPXD_ChiTiet_Result)GetValue(ItemVPTTSourceProperty); set => SetValue(ItemVPTTSourceProperty, value); }
        public bool IsShowThongTinQD { get => (bool)GetValue(IsShowThongTinQDProperty); set => SetValue(IsShowThongTinQDProperty, value); }
        public ICommand XemTapTinTapped { get => (ICommand)GetValue(XemTapTinTappedProperty); set => SetValue(XemTapTinTappedProperty, value); }
        public ICommand XemTapTinAlfrescoTapped { get => (ICommand)GetValue(XemTapTinAlfrescoTappedProperty); set => SetValue(XemTapTinAlfrescoTappedProperty, value); }

        public ChiTietPhanAnhVPXD()
        {
            InitializeComponent();
        }
    }
}

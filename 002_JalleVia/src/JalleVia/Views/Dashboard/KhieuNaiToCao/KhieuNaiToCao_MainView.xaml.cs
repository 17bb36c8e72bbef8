/*
 * Code-behind for a XAML-compiled Xamarin.Forms page whose constructor only loads its layout from
 * markup.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.KhieuNaiToCao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhieuNaiToCao_MainView : ContentPage
    {
        public KhieuNaiToCao_MainView()
        {
            // Named XAML elements stay null until this builds them.
            InitializeComponent();
        }
    }
}

/*
 * A Xamarin.Forms page whose constructor only loads its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_MainView : ContentPage
    {
        public VPTT_MainView()
        {
            // Elements named in the XAML stay null until this call returns.
            InitializeComponent();
        }
    }
}

/*
 * A Xamarin.Forms page whose constructor only loads its layout from XAML, which is compiled at
 * build time.
 */
using JalleVia.Services;
using JalleVia.ViewModels.VPTT.ThongKe;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeViPhamView : ContentPage
    {
        public ThongKeViPhamView()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}

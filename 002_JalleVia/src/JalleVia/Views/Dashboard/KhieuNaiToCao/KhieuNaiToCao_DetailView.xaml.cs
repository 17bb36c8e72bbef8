/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.KhieuNaiToCao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhieuNaiToCao_DetailView : ContentPage
    {
        public KhieuNaiToCao_DetailView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

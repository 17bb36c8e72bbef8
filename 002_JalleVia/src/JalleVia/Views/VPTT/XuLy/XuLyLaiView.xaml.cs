/*
 * Code-behind for a Xamarin.Forms page whose layout lives in XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyLaiView : Xamarin.Forms.ContentPage
    {
        public XuLyLaiView()
        {
            // Builds the XAML-declared controls, so named elements are null until this runs.
            InitializeComponent();
        }
    }
}

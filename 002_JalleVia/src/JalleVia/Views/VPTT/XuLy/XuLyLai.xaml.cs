/*
 * Code-behind for another content page whose layout lives in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyLai : ContentPage
    {
        public XuLyLai()
        {
            // Builds the controls declared in the compiled XAML.
            InitializeComponent();
        }
    }
}

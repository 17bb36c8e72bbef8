/*
 * Xamarin.Forms page whose layout comes from compiled XAML; the constructor only loads that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeMainView : ContentPage
    {
        public ThongKeMainView()
        {
            // Named XAML elements exist only after this call returns.
            InitializeComponent ();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.CaiDat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GopYView : ContentPage
    {
        public GopYView()
        {
            // Builds the page's XAML-defined controls; they exist only after this call.
            InitializeComponent();
        }
    }
}

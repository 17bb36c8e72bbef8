/*
 * Like the page above, it only runs InitializeComponent and holds no state or logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.WebView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView_ThongKeView : ContentPage
    {
        public WebView_ThongKeView()
        {
            InitializeComponent();
        }
    }
}

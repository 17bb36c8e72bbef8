/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using JalleVia.Services;
using JalleVia.Services.InfiniteScrolling;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPham_List : ContentPage
    {
        public ViPham_List()
        {
            // Builds the page from XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page with build-time compiled XAML and no logic of its own.
 */
using QLXayDungModule.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_PhanAnhXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lst_ThongKe_PhanAnhView : ContentPage
    {
        public Lst_ThongKe_PhanAnhView()
        {
            // Loads the controls declared in the paired XAML.
            InitializeComponent();
        }
    }
}

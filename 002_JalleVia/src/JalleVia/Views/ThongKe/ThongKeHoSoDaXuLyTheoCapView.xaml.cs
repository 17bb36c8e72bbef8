/*
 * Bare code-behind: the constructor just loads the compiled XAML, with no other code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoCapView : ContentPage
    {
        public ThongKeHoSoDaXuLyTheoCapView()
        {
            InitializeComponent();
        }
    }
}

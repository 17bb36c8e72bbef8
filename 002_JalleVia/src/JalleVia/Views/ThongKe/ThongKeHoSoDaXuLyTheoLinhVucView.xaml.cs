/*
 * Page code-behind that only loads its build-time compiled XAML and adds no behaviour of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoLinhVucView : ContentPage
    {
        public ThongKeHoSoDaXuLyTheoLinhVucView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Xamarin.Forms page whose whole layout is built from its XAML markup.
 */
using Xamarin.Forms;

namespace JalleVia.Views.VPTT.ThongKe
{
    public partial class ThongKeTheoLoaiView : ContentPage
    {
        public ThongKeTheoLoaiView()
        {
            // Creates the XAML-declared controls; they are not usable before this call.
            InitializeComponent();
        }
    }
}

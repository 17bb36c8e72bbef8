/*
 * Code-behind for a compiled XAML page; the constructor only builds its markup layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoLoaiHoSoView : ContentPage
    {
        public ThongKeHoSoDaXuLyTheoLoaiHoSoView()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}

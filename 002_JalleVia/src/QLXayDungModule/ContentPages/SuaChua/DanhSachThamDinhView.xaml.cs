/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.SuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachThamDinhView : ContentPage
    {
        public DanhSachThamDinhView()
        {
            // Builds the XAML-declared controls; the page adds no logic of its own.
            InitializeComponent();
        }
    }
}

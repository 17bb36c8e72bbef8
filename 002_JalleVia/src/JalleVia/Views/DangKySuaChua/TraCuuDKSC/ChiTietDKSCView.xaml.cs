/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that only loads its markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DangKySuaChua.TraCuuDKSC {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietDKSCView : ContentPage {
        public ChiTietDKSCView() {
            // Builds the controls declared in the XAML; named elements are null before this call.
            InitializeComponent();
        }
    }
}

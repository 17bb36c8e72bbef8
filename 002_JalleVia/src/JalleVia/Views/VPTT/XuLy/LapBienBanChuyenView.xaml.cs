/*
 * Xamarin.Forms page with no logic of its own; everything it shows comes from its XAML.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanChuyenView : ContentPage
    {
        public LapBienBanChuyenView()
        {
            // Loads the XAML layout; elements named in XAML are unset until this runs.
            InitializeComponent();
        }
    }
}

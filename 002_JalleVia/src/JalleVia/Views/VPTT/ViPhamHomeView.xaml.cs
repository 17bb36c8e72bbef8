/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT
{
    public partial class ViPhamHomeView : ContentPage
    {
        public ViPhamHomeView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}

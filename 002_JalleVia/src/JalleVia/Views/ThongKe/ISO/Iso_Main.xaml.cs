/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; the constructor only
 * loads that markup.
 */
namespace JalleVia.Views.ThongKe.ISO
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using JalleVia.CustomLayout.Shimmer;

    using ViewModels.ThongKe;

    using Models.ThongKe;

    using Syncfusion.ListView.XForms;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_Main : ContentPage
    {
        public Iso_Main()
        {
            // Builds the controls declared in the paired XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}

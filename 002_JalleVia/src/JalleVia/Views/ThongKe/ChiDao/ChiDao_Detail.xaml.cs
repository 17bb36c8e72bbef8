/*
 * Xamarin.Forms page whose content comes entirely from its XAML, compiled at build time.
 */
namespace JalleVia.Views.ThongKe.ChiDao
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_Detail : ContentPage
    {
        public ChiDao_Detail()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

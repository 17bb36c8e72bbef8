/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using JalleVia.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.DuongDayNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DDNong_MainView : ContentPage
    {
        public DDNong_MainView()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}

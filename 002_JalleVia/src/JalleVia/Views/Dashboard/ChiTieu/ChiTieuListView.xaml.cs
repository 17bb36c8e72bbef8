/*
 * Code-behind for a Xamarin.Forms page with compiled XAML; constructing it only loads that markup.
 */
using JalleVia.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiTieu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTieuListView : ContentPage
    {
        public ChiTieuListView()
        {
            // Builds the page's controls from its XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

/*
 * Xamarin.Forms page code-behind whose only behavior is building its compiled XAML layout when
 * constructed.
 */
using JalleVia.Extensions;
using JalleVia.ViewModels.Dashboard;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiTieu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListChiTieuTheoDonViView : ContentPage
    {
        public ListChiTieuTheoDonViView()
        {
            // Named XAML elements stay unset until this call creates them.
            InitializeComponent();
        }
    }
}

using JalleVia.DB;
using FFImageLoading.Forms;
using Prism.Navigation;
using Syncfusion.DataSource.Extensions;
using Syncfusion.SfListView.XForms;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {

    }
}

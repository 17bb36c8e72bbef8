using JalleVia.Constants;
using JalleVia.Helpers;
using JalleVia.Interface;
using JalleVia.ProcessData;
using JalleVia.Service;
using JalleVia.ViewModels.Main;
using JalleVia.Views.Cameras;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfListView.XForms;
using Syncfusion.SfProgressBar.XForms;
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

using JalleVia.Views.Dashboard.ChiDao_Admin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_ListView : ContentPage
    {
    }
}

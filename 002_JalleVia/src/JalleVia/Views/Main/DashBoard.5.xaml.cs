using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
    }
}

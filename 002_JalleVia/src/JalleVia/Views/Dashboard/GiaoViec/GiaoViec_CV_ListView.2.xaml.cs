using JalleVia.Class.Function;
using JalleVia.Class.MyClass;
using JalleVia.Class.MyObject;
using JalleVia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_CV_ListView : ContentPage
    {
    }
}

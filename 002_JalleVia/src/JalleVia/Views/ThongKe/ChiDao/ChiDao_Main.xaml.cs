/*
 * Code-behind for a Xamarin.Forms page that holds no logic or state; its constructor only builds
 * the XAML-compiled layout.
 */
using JalleVia.Models;
using JalleVia.Services;
using JalleVia.Views.ThuTuc;
using JalleVia.Views.Utils;
using JalleVia.Views.VanBan;
using Prism.Ioc;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_Main : ContentPage
    {
        public ChiDao_Main()
        {
            // Without this call the page shows none of the controls declared in its XAML.
            InitializeComponent();
        }
    }
}

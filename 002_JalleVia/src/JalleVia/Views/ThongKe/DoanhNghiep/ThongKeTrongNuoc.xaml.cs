/*
 * Code-behind for a Xamarin.Forms content page with compiled XAML; constructing it only loads the
 * declared layout.
 */
using JalleVia.Models;
using JalleVia.Models.GiaoDienAPI;
using JalleVia.Models.GiaoDienAPI.DoanhNghiep;
using JalleVia.Models.Singleton;
using Newtonsoft.Json;
using Syncfusion.SfChart.XForms;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.DoanhNghiep {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTrongNuoc : ContentPage {
        public ThongKeTrongNuoc() {
            // Builds the controls declared in the page's XAML; any named element is null until
            // this call returns.
            InitializeComponent();
        }
    }
}

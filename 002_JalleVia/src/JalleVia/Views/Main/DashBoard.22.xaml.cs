using JalleVia.Model;
using JalleVia.ViewModels;
using Syncfusion.SfChart.XForms;
using SkiaSharp;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
    }
}

/*
 * Code-behind for a Xamarin.Forms page compiled from XAML; it adds no logic beyond building the
 * layout.
 */
using JalleVia.Models;
using JalleVia.Services;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.DoanhNghiep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTrongNuoc : ContentPage
    {
        /// <summary>
        /// InitializeComponent creates the XAML-declared controls, so named elements stay null
        /// until it has run.
        /// </summary>
        public ThongKeTrongNuoc(){InitializeComponent();}
    }
}

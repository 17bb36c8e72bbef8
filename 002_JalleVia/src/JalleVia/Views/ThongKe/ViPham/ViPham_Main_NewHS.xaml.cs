/*
 * A Xamarin.Forms page whose layout comes from its XAML markup, compiled at build time; the
 * constructor only builds that markup.
 */
using Plugin.Settings;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Models;
using JalleVia.Service;
using JalleVia.CustomLayout;
using Xamarin.Forms.PlatformConfiguration;

namespace JalleVia.Views.ThongKe.ViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPham_Main_NewHS : ContentPage
    {
        public ViPham_Main_NewHS()
        {
            // Builds the XAML layout and sets the named element fields, which stay null until this
            // call, so it must come before any code uses them.
            InitializeComponent();
        }
    }
}

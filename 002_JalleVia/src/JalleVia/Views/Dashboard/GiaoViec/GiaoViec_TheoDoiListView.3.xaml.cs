/*
 * Code-behind for a Xamarin.Forms page; its constructor only loads the XAML layout, and it keeps
 * no state of its own.
 */
using JalleVia.Controler;
using JalleVia.Lib;
using JalleVia.Services;
using JalleVia.Views.Tools;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecTheoDoiListView : ContentPage
    {
        public GiaoViecTheoDoiListView()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time; this part of
 * the class only builds that layout when constructed.
 */
using JalleVia.Api;
using JalleVia.Constant;
using JalleVia.CustomViews.Cell;
using JalleVia.DAL;
using JalleVia.ExtendMethods;
using JalleVia.Models;
using JalleVia.Resources;
using JalleVia.Services;
using JalleVia.Services.Poup;
using JalleVia.ViewModels;
using JalleVia.Views.Cell;
using JalleVia.Views.Popup;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    // Cả người giao và người làm
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCao : ContentPage
    {
        public BaoCao()
        {
            // Builds the controls declared in the page's XAML, so named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}

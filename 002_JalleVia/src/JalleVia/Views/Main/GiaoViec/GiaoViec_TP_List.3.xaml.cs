/*
 * Builds a full-screen page from its compiled XAML, hiding the Shell tab bar and navigation bar
 * for this page only.
 */
using System.Net.Http;
using JalleVia.Helper_App;
using JalleVia.Models.Base;
using JalleVia.Models.Main.GiaoViec;
using JalleVia.Models.Main.HopPH;
using JalleVia.Service_API.Main.HopPH;
using JalleVia.ViewModels.Main.HopPH;
using JalleVia.Views.Popups;
using Plugin.Clipboard;
using Plugin.Clipboard.Abstractions;
using FFImageLoading.Transformations;
using JalleVia.ViewModels.Base;
using JalleVia.ViewModels.Main.GiaoViec;
using JalleVia.ViewModels.Replacement;
using JalleVia.Views.Main.VanBan;
using Xamarin.Essentials;
using JalleVia.ViewModels.Main.VanBan;
using JalleVia.Models.Main.VanBan;
using Prism.Services;
using Prism;
using JalleVia.helper.Classes;
using Xamarin.Forms;
using JalleVia.Service_API.Base;
using JalleVia.Resources;
using Plugin.Media;
using Plugin.Media.Abstractions;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TP_List : ContentPage
    {
        public GiaoViec_TP_List()
        {
            // Creates the XAML-defined controls; it must run before any code touches them.
            InitializeComponent();
            // An attached property set on this page alone, so other Shell pages keep their tab
            // bar.
            Shell.SetTabBarIsVisible(this, false);
            // Also removes the Shell title and back button area while this page is shown.
            Shell.SetNavBarIsVisible(this, false);
        }
    }
}

/*
 * Backs a Xamarin.Forms page whose layout comes from compiled XAML, and adds no behaviour beyond
 * building that layout when constructed.
 */
using JalleVia.CustomLayout;
using JalleVia.ViewModels.ThongKe;
using FFImageLoading;
using FFImageLoading.Forms;
using Microsoft.AppCenter.Crashes;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPham_ChiTiet : ContentPage
    {
        public ViPham_ChiTiet()
        {
            // Builds the XAML-declared layout, so any code touching named elements must run after
            // this call.
            InitializeComponent();
        }
    }
}

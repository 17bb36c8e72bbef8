/*
 * Defines a XAML-compiled content page whose shown code only loads its markup when the page is
 * constructed.
 */
using JalleVia.Commons;
using JalleVia.Converters;
using JalleVia.DataServices;
using JalleVia.Services;
using FFImageLoading.Transformations;
using Plugin.Clipboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ISO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_Detail : ContentPage
    {

        public Iso_Detail()
        {
            // Builds the controls declared in the page's XAML, so named elements stay null until
            // this call has run.
            InitializeComponent();
        }
    }
}

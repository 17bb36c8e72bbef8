/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from its XAML, compiled at
 * build time.
 */
using JalleVia.Models;
using JalleVia.Services;
using JalleVia.ViewModels.ThongKe;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ISO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_ByUser : ContentPage
    {

        public Iso_ByUser()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

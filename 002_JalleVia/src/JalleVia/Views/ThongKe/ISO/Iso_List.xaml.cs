/*
 * Xamarin.Forms page compiled from XAML at build time; the code-behind only loads its markup.
 */
using JalleVia.Models;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.ViewModels.ThongKe.ISO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ISO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_List : ContentPage
    {
        public Iso_List()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}

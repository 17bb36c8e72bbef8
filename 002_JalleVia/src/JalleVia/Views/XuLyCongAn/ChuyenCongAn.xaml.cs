/*
 * Xamarin.Forms page whose whole layout comes from its compiled XAML, with no added logic.
 */
using JalleVia.Models;
using Syncfusion.DataSource;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyCongAn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChuyenCongAn : ContentPage
    {
        public ChuyenCongAn()
        {
            // Creates the XAML-declared controls; code using them must follow this call.
            InitializeComponent();
        }
    }
}

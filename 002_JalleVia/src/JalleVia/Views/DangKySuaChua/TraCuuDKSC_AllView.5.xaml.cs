/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds the layout from its compiled
 * XAML.
 */
using JalleVia.Models.DKSC;
using Prism.Services;
using Syncfusion.DataSource.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DangKySuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuDKSC_AllView : ContentPage
    {
        public TraCuuDKSC_AllView()
        {
            // Named XAML elements stay null until this call returns.
            InitializeComponent();
        }
    }
}

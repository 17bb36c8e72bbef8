/*
 * Code-behind for a Xamarin.Forms page whose controls are defined in compiled XAML.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DangKySuaChua.XuLyDKSC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditTT_DKSCView : ContentPage
    {
        public EditTT_DKSCView()
        {
            // Builds the XAML controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}

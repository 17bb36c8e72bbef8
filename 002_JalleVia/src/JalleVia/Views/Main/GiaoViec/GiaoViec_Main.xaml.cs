/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_Main : ContentPage
    {
        public GiaoViec_Main()
        {
            // Named XAML controls stay null until this call.
            InitializeComponent();
        }
    }
}

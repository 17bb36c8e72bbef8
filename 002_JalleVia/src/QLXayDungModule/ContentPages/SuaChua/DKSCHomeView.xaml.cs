/*
 * Xamarin.Forms page whose content comes entirely from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.SuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DKSCHomeView : ContentPage
    {
        public DKSCHomeView()
        {
            // XAML-named elements stay null until this call builds them.
            InitializeComponent();
 
        }
       
    }
}

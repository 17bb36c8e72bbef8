using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Menu
{
    /// <summary>
    /// The side menu (MasterDetailPageViewModel's MenuLeftList, the profile header); the navigation
    /// service sets its Detail to the page stack it builds.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPageView : FlyoutPage
    {
        public MasterDetailPageView()
        {
            InitializeComponent();
        }
    }
}

// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: the navigation page the service wraps pages in, which the app styles by its type (App.Resources).
using Xamarin.Forms;

namespace NugetNavigation
{
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root) : base(root) { }
    }
}

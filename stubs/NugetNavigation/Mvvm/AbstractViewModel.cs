// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: what the navigation service calls on every view model it places on a page.
using System.Threading.Tasks;

namespace NugetNavigation.Mvvm
{
    public abstract class AbstractViewModel : BindableBase
    {
        /// <summary>Called when the view model's page is reached (New) or shown again after a back (Back).</summary>
        public virtual Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            return Task.CompletedTask;
        }

        /// <summary>Called when the view model's page leaves the app's pages.</summary>
        public virtual void Destroy()
        {
        }
    }
}

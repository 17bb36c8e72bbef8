using NugetNavigation;

namespace JalleVia.ViewModels.MenuLeft
{
    /// <summary>
    /// The main tabs under the side menu (Views/Menu/MainTabbedPageView): the tab pages get their
    /// own view models from the navigation service.
    /// </summary>
    public class MainTabbedPageViewModel : ViewModelBase
    {
        public MainTabbedPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}

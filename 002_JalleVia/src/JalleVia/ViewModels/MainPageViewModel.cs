/*
 * Passes the navigation service, shared helpers and app settings straight to ViewModelBase and
 * adds no state or behaviour of its own.
 */
using JalleVia.Commons.Settings;
using JalleVia.Commons;
using Prism.Navigation;

namespace JalleVia.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
        }
        
    }
}

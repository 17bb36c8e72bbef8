// The base of the Prism-era view models: an app class that was missing, written from
// their calls with only the members they use. It stands in namespace Prism.Navigation, the one that
// every Prism-era view model imports and that no NugetNavigation-era view model does: in
// JalleVia.ViewModels it would hide NugetNavigation.ViewModelBase from the live view models.
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.HttpConnect;
using NugetNavigation.Mvvm;

namespace Prism.Navigation
{
    public class ViewModelBase : BindableBase
    {
        protected INavigationService NavigationService { get; private set; }
        protected readonly ICommon _common;
        protected readonly IAppSettings _appSetting;
        protected readonly ConnectServices _connectAPI = new ConnectServices();

        bool isBusy, isLoading, isLoadingInit, isHaveData, isPhanTrang, isLoadShimmer, isLoadShimmer2;
        string title;

        public bool IsBusy { get => isBusy; set => SetProperty(ref isBusy, value); }
        public bool IsLoading { get => isLoading; set => SetProperty(ref isLoading, value); }
        public bool IsLoadingInit { get => isLoadingInit; set => SetProperty(ref isLoadingInit, value); }
        public bool IsHaveData { get => isHaveData; set => SetProperty(ref isHaveData, value); }
        public bool IsPhanTrang { get => isPhanTrang; set => SetProperty(ref isPhanTrang, value); }
        public bool IsLoadShimmer { get => isLoadShimmer; set => SetProperty(ref isLoadShimmer, value); }
        public bool IsLoadShimmer2 { get => isLoadShimmer2; set => SetProperty(ref isLoadShimmer2, value); }
        public string Title { get => title; set => SetProperty(ref title, value); }

        public ViewModelBase(INavigationService navigationService, ICommon common, IAppSettings appSettings)
        {
            NavigationService = navigationService;
            _common = common;
            _appSetting = appSettings;
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}

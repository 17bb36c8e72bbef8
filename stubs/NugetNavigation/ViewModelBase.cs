// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: the base of the app's view models, with the state their pages bind to.
using System;
using NugetNavigation.Mvvm;

namespace NugetNavigation
{
    public class ViewModelBase : AbstractViewModel
    {
        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public INavigationService NavigationService { get; }

        bool isBusy, isHaveData, isLoadingInit, isLoading, isPhanTrang, isOption_Coppy = true, isOption_Replay;
        string title;

        public bool IsBusy { get => isBusy; set => SetProperty(ref isBusy, value); }
        public bool IsHaveData { get => isHaveData; set => SetProperty(ref isHaveData, value); }
        public bool IsLoadingInit { get => isLoadingInit; set => SetProperty(ref isLoadingInit, value); }
        public bool IsLoading { get => isLoading; set => SetProperty(ref isLoading, value); }
        public bool IsPhanTrang { get => isPhanTrang; set => SetProperty(ref isPhanTrang, value); }
        public string Title { get => title; set => SetProperty(ref title, value); }
        /// <summary>Whether a row's or message's options offer copy (on unless a chat page turns it off), and reply.</summary>
        public bool IsOption_Coppy { get => isOption_Coppy; set => SetProperty(ref isOption_Coppy, value); }
        public bool IsOption_Replay { get => isOption_Replay; set => SetProperty(ref isOption_Replay, value); }
    }

    /// <summary>A view model told when its tab becomes the current one or stops being it.</summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}

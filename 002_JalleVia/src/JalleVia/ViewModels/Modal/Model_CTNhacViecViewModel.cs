/*
 * Shows one ThongKeNhacViec record in a modal: OnNavigationAsync copies the object passed under
 * "NhacViecObj" into the bound CTNhacViec property, and ClosePage navigates back. Without that
 * key, CTNhacViec keeps its previous value, which is null on first open.
 */
using JalleVia.Models.Main;
using NugetNavigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Modal
{
    public class Model_CTNhacViecViewModel : ViewModelBase
    {
        private ThongKeNhacViec _ctNhacViec;
        public ThongKeNhacViec CTNhacViec
        {
            get => _ctNhacViec;
            set => SetProperty(ref _ctNhacViec, value);
        }
        public Model_CTNhacViecViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// IsBusy blocks a second tap while the back navigation is awaited.
        /// </summary>
        public Command ClosePage => new Command((async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateBackAsync();
            IsBusy = false;
        }));

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("NhacViecObj"))
            {
                CTNhacViec = (ThongKeNhacViec)parameters["NhacViecObj"];
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
    }
}

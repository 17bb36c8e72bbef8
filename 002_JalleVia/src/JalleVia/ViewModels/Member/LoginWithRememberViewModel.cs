/*
 * Shows the stored logins and lets the user pick one or switch to the plain login page. On a New
 * navigation GetDSUser loads the list from _sqlLogin into DanhSachUser. Tapping an item builds a
 * LoginViewModel and runs its checkLoginbyUserName with the item's UseName, reusing that class's
 * check and routing. AnotherCommand resets navigation to LoginViewModel. Both commands are guarded
 * by IsBusy.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.SQLite.Login;
using JalleVia.Models.SQLite.SettingModule;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
namespace JalleVia.ViewModels.Member
{
    public class LoginWithRememberViewModel : ViewModelBase
    {
        private List<LoginObject> _danhSachUser;
        public List<LoginObject> DanhSachUser
        {
            get { return _danhSachUser; }
            set { SetProperty(ref _danhSachUser, value); }
        }

        /// <summary>
        /// Replaced by a new LoginViewModel on every tap.
        /// </summary>
        LoginViewModel loginVM;

        Ilogin _sqlLogin;
        /// <summary>
        /// Kept so the same navigation service can be passed into the LoginViewModel built on a
        /// tap.
        /// </summary>
        INavigationService Naviga;
        ISettingSQLite _settingSQLite;
        public LoginWithRememberViewModel(INavigationService navigationService, Ilogin ilogin, ISettingSQLite settingSQLite) : base(navigationService)
        {
            _sqlLogin = ilogin;
            Naviga = navigationService;
            _settingSQLite = settingSQLite;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The list is loaded only on New navigation, so returning to this page keeps the
            // current list.
            if (navigationType == NavigationType.New)
            {
                GetDSUser();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand ItemTappedCommand => new Command<LoginObject>((item) => {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            ICommon _common = new Common();
            IAppSettings _appSetting = new AppSettings();
            // Built with fresh Common and AppSettings instances rather than injected ones.
            loginVM = new LoginViewModel(Naviga, _common, _appSetting);

            loginVM.checkLoginbyUserName(item.UseName);
            // checkLoginbyUserName returns at its first await, so IsBusy becomes false while the
            // check and its navigation are still running.
            IsBusy = false;
        });

        public ICommand AnotherCommand => new Command(async () =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;

                await NavigationService.NavigateToAsync<LoginViewModel>(PageMode.Reset);
                IsBusy = false;


            }
            catch (Exception)
            {
                // Pauses only with an attached debugger; otherwise the exception is dropped.
                System.Diagnostics.Debugger.Break();
            }
        });



        /// <summary>
        /// Not awaited by OnNavigationAsync. Assigning DanhSachUser through SetProperty updates the
        /// bound list once the query finishes.
        /// </summary>
        private async void GetDSUser()
        {
            DanhSachUser = await _sqlLogin.GetItemsAsync();
        }
    }
}

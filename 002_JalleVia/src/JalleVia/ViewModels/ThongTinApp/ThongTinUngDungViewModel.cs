/*
 * Backs the app information page; its one command navigates by the relative route "GopYUngDung" to
 * the feedback page.
 */
using JalleVia.Commons.Settings;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using JalleVia.Commons;
using Xamarin.Essentials;

namespace JalleVia.ViewModels.ThongTinApp
{
    public class ThongTinUngDungViewModel : ViewModelBase
    {
        
        public ThongTinUngDungViewModel(INavigationService navigationService, Commons.ICommon common, Commons.Settings.IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The command is created in the constructor, so it exists before the view binds to it.
            GoGopYUngDung = new DelegateCommand(goGopYAsync);
        }
        public DelegateCommand GoGopYUngDung { get; private set; }
        private async void goGopYAsync() {
            await NavigationService.NavigateAsync(new Uri("GopYUngDung", UriKind.Relative));
        }
    }
}

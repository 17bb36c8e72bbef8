/*
 * Backs a detail page for one statistics record that is received through navigation. The record is
 * exposed as DSThongKe, and commands from the page act on it. Two commands hand a string from the
 * page to OnNavigationFileViewerAlfresco, and one opens chat using the record's DiaChi and ID.
 * Every command checks IsBusy first, so a second tap is ignored while an earlier one is still
 * running.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using NugetNavigation;
using Plugin.Media;
using Plugin.Media.Abstractions;
using QLXayDungModule.ConfigSettings;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class ChiTietTTCapPhepViewModel : MainViewModelBase
    {
        /// <summary>
        /// Backing field for DSThongKe; it stays null until OnNavigationAsync finds "objThongTin"
        /// in the parameters.
        /// </summary>
        DanhSachCacThongKe_Model _dsThongTin;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;

        public ChiTietTTCapPhepViewModel(INavigationService NavigationService,
             IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
        IConfigData configData) : base(NavigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
        }

        public DanhSachCacThongKe_Model DSThongKe
        {
            get => _dsThongTin;
            set => SetProperty(ref _dsThongTin, value);
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // A new Command is built on each get; the awaited navigation keeps IsBusy true
                // until the viewer call completes.
                return new Command<string>(async url =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
           
            // When the key is absent, DSThongKe keeps whatever value it had before; a value of
            // another type makes the cast throw.
            if (parameters.ContainsKey("objThongTin"))
            {
                DSThongKe = (DanhSachCacThongKe_Model)parameters["objThongTin"];
               
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        void Get_Data()
        {
        }

        public Command XemFileGiayPhep
        {
            get
            {

                // Declared as Command but returns a Command<string>, so the page's
                // CommandParameter string reaches the viewer the same way as in
                // XemTapTinAlfrescoCommand.
                return new Command<string>(async obj =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat => new Command(async () =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                configUserDialog.ShowLoading("Đang xử lý");

                // Dereferences DSThongKe, so it relies on navigation having already supplied the
                // record.
                await OnNavigationCallChat(configData, configUtils, DSThongKe.DiaChi, "6", DSThongKe.ID);

                IsBusy = false;
            }

            catch (Exception)
            {
                // Resetting IsBusy here keeps later taps working after a failure; finally then
                // calls HideLoading a second time.
                configUserDialog.HideLoading();

                IsBusy = false;
            }
            finally
            {
                configUserDialog.HideLoading();
            }
        });
    }
}

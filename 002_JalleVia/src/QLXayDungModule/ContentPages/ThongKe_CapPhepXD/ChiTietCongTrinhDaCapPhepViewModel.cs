/*
 * Drives a detail page for one licensed construction record. OnNavigationAsync takes the record
 * from the "objThongTin" navigation parameter and stores it in DSThongKe, and the chat command
 * reads that record. The two file-viewing commands forward their string argument to the base
 * viewer navigation. Every command first checks the shared IsBusy flag and returns if it is set,
 * so a repeated tap is ignored while one action is running.
 */
using Acr.UserDialogs;
using NugetNavigation;
using ShareXayDung.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class ChiTietCongTrinhDaCapPhepViewModel : MainViewModelBase
    {
        DanhSachCacThongKe_Model _dsThongTin;
        private readonly QLXayDungModule.ConfigSettings.IConfigHttpService configHttpService;
        private readonly QLXayDungModule.ConfigSettings.IConfigUserDialog configUserDialog;
        private readonly QLXayDungModule.ConfigSettings.IConfigUtils configUtils;
        private readonly QLXayDungModule.ConfigSettings.IConfigData configData;
        private readonly QLXayDungModule.ConfigSettings.IConfigMedia configMedia;
        public ChiTietCongTrinhDaCapPhepViewModel(INavigationService NavigationService, 
                                                  QLXayDungModule.ConfigSettings.IConfigHttpService configHttpService,
                                                  QLXayDungModule.ConfigSettings.IConfigUserDialog configUserDialog,
                                                  QLXayDungModule.ConfigSettings.IConfigUtils configUtils,
                                                  QLXayDungModule.ConfigSettings.IConfigMedia configMedia,
                                                  QLXayDungModule.ConfigSettings.IConfigData configData
                                                  ) : base(NavigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
        }
        /// <summary>
        /// Setting this through SetProperty raises change notification, so bindings refresh when
        /// navigation supplies a new record.
        /// </summary>
        public DanhSachCacThongKe_Model DSThongKe
        {
            get { return _dsThongTin; }
            set { SetProperty(ref _dsThongTin, value); }
        }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // Each read of this property builds a new Command instance, so a binding gets a
                // fresh delegate rather than a shared one.
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // If the key is missing, DSThongKe keeps its earlier value, which is null on the first
            // visit. The base navigation handling runs in either case.
            if (parameters.ContainsKey("objThongTin"))
                DSThongKe = (DanhSachCacThongKe_Model)parameters["objThongTin"];
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Works the same way as XemTapTinAlfrescoCommand: the bound string goes to the same viewer
        /// call with the same false flag.
        /// </summary>
        public Command XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async (obj) =>
                {
                    if(IsBusy) { return; }
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj, false);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy) { return; }
                        IsBusy = true;
                        // The loading overlay is shown before navigation starts, and the finally
                        // block hides it on both the success path and the failure path.
                        configUserDialog.ShowLoading("Đang xử lý", MaskType.Black);
                        // The chat is opened with the record's DiaChi and ID and the fixed
                        // category "6". A null DSThongKe throws here, and the catch below handles
                        // it.
                        await OnNavigationCallChat(configData,
                                                   configUtils,
                                                   DSThongKe.DiaChi,
                                                   "6",
                                                   DSThongKe.ID);
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // On failure IsBusy must be cleared here because the reset on the success
                        // path is skipped. Otherwise every later tap would be ignored.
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
    }
}

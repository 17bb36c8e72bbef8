/*
 * Shows the details of one statistics record that arrives as a navigation parameter, and lets the
 * user open an attached file or start a chat about that record. The record is stored in DSThongKe
 * when navigation happens, and the chat command later reads its DiaChi and ID from there. Both
 * commands use the IsBusy flag from the base class to skip taps while work is running.
 */
using System;
using System.Threading.Tasks;

using ShareXayDung.Models;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using System.Diagnostics;
using Plugin.Calendars.Abstractions;
using Plugin.Calendars;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    public class ChiTietQuyetDinhViewModel : MainViewModelBase
    {
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;
        DanhSachCacThongKe_Model _dsThongTin;
        /// <summary>
        /// Holds the record shown on this page; the setter goes through SetProperty from the base
        /// class.
        /// </summary>
        public DanhSachCacThongKe_Model DSThongKe
        {
            get
            {
                return _dsThongTin;
            }
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }
        public ChiTietQuyetDinhViewModel(INavigationService navigationService,
            IConfigHttpService configHttpService,
            IConfigUserDialog configUserDialog,
            IConfigUtils configUtils,
            IConfigMedia configMedia,
            IConfigData configData
        ) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // DSThongKe is replaced only when the "objThongTin" key is present; otherwise it keeps
            // its earlier value, which may be null.
            if (parameters.ContainsKey("objThongTin"))
            {
                DSThongKe = (DanhSachCacThongKe_Model)parameters["objThongTin"];
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region EVENT COMMAND
        public Command XemFileGiayPhep
        {
            get
            {
                // A new Command is built each time this property is read; its string parameter is
                // the file to open.
                return new Command<string>(async (
                     file
                ) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    await OnNavigationFileViewerAlfresco(file, false);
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
                        if (IsBusy) return;
                        IsBusy = true;

                        configUserDialog.ShowLoading("Đang xử lý");

                        // This reads DSThongKe, so it needs a record to have arrived through
                        // navigation first; the fixed "7" is passed as it stands.
                        await OnNavigationCallChat(configData, configUtils, DSThongKe.DiaChi, "7", DSThongKe.ID);

                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        Debugger.Break();
                    }
                    finally
                    {
                        // Runs after success and after a caught exception alike, so the loading
                        // dialog is hidden and IsBusy is cleared on both paths.
                        configUserDialog.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion EVENT COMMAND
    }
}

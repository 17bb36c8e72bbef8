/*
 * Loads and shows one detail record, chosen by an ID passed in the navigation parameters, and
 * offers commands to refresh it, open attached files and move on to one of five follow-up pages. A
 * new navigation reads an optional notification type, which decides whether the follow-up actions
 * are shown. It then reads the ID and starts the load. Every command checks and sets the shared
 * IsBusy flag, so only one of them runs at a time.
 */
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy;
using QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung.Enums;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    class ChiTietPhanAnhVPXDViewModel : MainViewModelBase
    {
        /// <summary>
        /// These keys are read in OnNavigationAsync, and the ID key is also used when XuLyCommand
        /// passes the ID on to the next page.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string NOTIFICATIONTYPE_PARAM = "NotificationType";

        // Declare
        public readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IConfigHttpService configHttpService;
        private readonly IConfigUserDialog configUserDialog;
        private readonly IConfigUtils configUtils;
        private readonly IConfigData configData;
        private readonly IConfigMedia configMedia;

        // Variable Global
        private long viPhamID;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        private bool _isXuLyPhanAnh = false;
        /// <summary>
        /// Set only for the notification types handled in OnNavigationAsync. The default branch
        /// leaves it unchanged.
        /// </summary>
        public LoaiScreenXuLy ScreenXuLy;

        // Binable
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham

        {
            get { return _chiTietViPham; }
            set { SetProperty(ref _chiTietViPham, value); }
        }

        /// <summary>
        /// Bound flag. It is true only when the notification type maps to a processing screen.
        /// </summary>
        public bool IsXuLyPhanAnh
        {
            get { return _isXuLyPhanAnh; }
            set => SetProperty(ref _isXuLyPhanAnh, value);
        }

        // Command
        public ICommand RefreshCommand { get; set; }
        public ICommand XuLyCommand { get;private set; }
        /// <summary>
        /// The getter builds a new Command on each read. Both file commands call the same viewer
        /// helper with false.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async(url) =>
                {
                    // Taps made while any other command holds IsBusy are dropped rather than
                    // queued.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url, false);
                    IsBusy = false;
                });
            }
        }

        public ChiTietPhanAnhVPXDViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb, IConfigHttpService configHttpService, IConfigUserDialog configUserDialog, IConfigUtils configUtils, IConfigMedia configMedia, IConfigData configData) : base(navigationService)
        {
            this.configHttpService = configHttpService;
            this.configUserDialog = configUserDialog;
            this.configData = configData;
            this.configUtils = configUtils;
            this.configMedia = configMedia;
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;

            // Reloads using the viPhamID stored by the last new navigation.
            RefreshCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await InitChiTietViPham();
                IsBusy = false;
            });

            // Each case sends the same two parameters and differs only in the target page. An
            // unlisted LoaiXL navigates nowhere but still clears IsBusy.
            XuLyCommand = new Command<XuLyParam>(async(item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters navigationParameters = new NavigationParameters();
                switch (item.LoaiXL)
                {
                    case LoaiXuLy.LapBienBan:
                        navigationParameters.Add(VIPHAMID_PARAM, item.ID);
                        navigationParameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsyncWithPage(typeof(LapBienBanViewModel), navigationParameters);
                        break;
                    case LoaiXuLy.ChuyenBienBan:
                        navigationParameters.Add(VIPHAMID_PARAM, item.ID);
                        navigationParameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsyncWithPage(typeof(ChuyenBienBanViewModel), navigationParameters);
                        break;
                    case LoaiXuLy.PhanHoi:
                        navigationParameters.Add(VIPHAMID_PARAM, item.ID);
                        navigationParameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsyncWithPage(typeof(PhanHoiViewModel), navigationParameters);
                        break;
                    case LoaiXuLy.TinRac:
                        navigationParameters.Add(VIPHAMID_PARAM, item.ID);
                        navigationParameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsyncWithPage(typeof(TinRacViewModel), navigationParameters);
                        break;
                    case LoaiXuLy.LapQuyetDinh:
                        navigationParameters.Add(VIPHAMID_PARAM, item.ID);
                        navigationParameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsyncWithPage(typeof(LapQuyetDinhViewModel), navigationParameters);
                        break;
                    default:
                        break;
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Parameters are processed only for NavigationType.New, so returning to this page keeps
        /// the record already loaded.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (NavigationType.New == navigationType)
            {
                if (parameters.ContainsKey(NOTIFICATIONTYPE_PARAM))
                {
                    // The notification value arrives as a string and is converted to the enum
                    // before the switch.
                    switch (parameters[NOTIFICATIONTYPE_PARAM].ToString().ParseEnum<NotificationType>())
                    {
                        case NotificationType.CapNhatTinNhan:
                        case NotificationType.PhanPhoi:
                        case NotificationType.YeuCauNghiepVu:
                            // CapNhatTinNhan, PhanPhoi and YeuCauNghiepVu all share the XuLy
                            // screen, while LapQD selects LapQuyetDinh.
                            ScreenXuLy = LoaiScreenXuLy.XuLy;
                            IsXuLyPhanAnh = true;
                            break;
                        case NotificationType.LapQD:
                            ScreenXuLy = LoaiScreenXuLy.LapQuyetDinh;
                            IsXuLyPhanAnh = true;
                            break;
                        default:
                            IsXuLyPhanAnh = false;
                            break;
                    }
                }

                // The parameter is parsed as int and widened into the long field. For example,
                // "42" becomes 42.
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    viPhamID = int.Parse(parameters[VIPHAMID_PARAM].ToString());
                    // The load is not awaited, so OnNavigationAsync returns while the fetch
                    // continues behind the loading dialog.
                    InitChiTietViPham();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Shows the loading dialog, fetches the record by viPhamID and sets IsHaveData from
        /// whether a record came back. On null, the previous ChiTietViPham stays in place.
        /// </summary>
        private async Task InitChiTietViPham()
        {
            configUserDialog.ShowLoading();

            PhanAnhVPXD_ChiTiet_Result chiTietViPham = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (chiTietViPham != null)
            {
                // The attachment string is split on "@" with the portal base address supplied. The
                // list is filled before the record is published, so bindings see both together.
                chiTietViPham.ListURLFilePhanAnh = configUtils.SplitStringToListFile(chiTietViPham.UrlFilePhanAnh, new string[] { "@", }, "https://portal.example/app/SourceWeb/");
                // Assigning through the property raises one change notification carrying the
                // complete record.
                ChiTietViPham = chiTietViPham;
                IsHaveData = true;
            }
            else
            {
                IsHaveData = false;
            }

            // Reached on both branches, so the dialog shown at the start is closed whether or not
            // data was found.
            configUserDialog.HideLoading();
        }
    }
}

/*
 * Loads and shows the inspection history of one construction, found either by building permit ID
 * or, for work without a permit, by house number, street, ward and district. On a new navigation,
 * InitControl first builds three reusable request objects stamped with the unit and user from
 * configData. The navigation parameters then pick the mode and start the matching list load. After
 * that, giayphepid stays the mode switch: RefreshCommand and InitChiTietKiemTra both choose permit
 * or no-permit queries by whether it is above zero. InitChiTietKiemTra stores the selected
 * inspection's IDs in a shared request object so RefreshKiemTraCommand can repeat that detail
 * query.
 */
using QLXayDungModule.Utils;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    class LichSuKiemTraViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation parameter keys read by OnNavigationAsync; when the permit ID key is present,
        /// the address keys are not read at all.
        /// </summary>
        public const string GIAYPHEPXAYDUNGIDPARAM = "GiayPhepXayDungID";
        public const string SONHAPARAM = "SoNha";
        public const string DUONGIDPARAM = "DuongID";
        public const string TENDUONGPARAM = "TenDuong";
        public const string MAPHUONGPARAM = "MaPhuong";
        public const string TENPHUONGPARAM = "TenPhuong";
        public const string MAQUANPARAM = "MaQuan";
        public const string TENQUANPARAM = "TenQuan";

        private string soNha;
        private long duongID;
        private string tenDuong;
        private string maPhuong;
        private string tenPhuong;
        private string maQuan;
        private string tenQuan;
        public readonly ILichSuCongTrinhDb lichSuCongTrinhDb;
        public readonly ConfigSettings.IConfigData configData;
        public readonly ConfigSettings.IConfigUserDialog configUserDialog;
        /// <summary>
        /// Mode switch: a value above zero selects the permit queries, while zero (the default when
        /// navigation carried no permit ID) selects the address-based ones.
        /// </summary>
        private long giayphepid;
        /// <summary>
        /// Request objects created once in InitControl and reused for every call; only their lookup
        /// fields are overwritten before each query.
        /// </summary>
        LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param ParamService;
        LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param ParamServiceKhongPhep;
        LichSuCongTrinh_GetThongTinKiemTra_Param ParamServiceThongTinKiemTra;

        private List<LichSuCongTrinh_GetLichSuKiemTra_Result> _lichSuKiemTras;
        public List<LichSuCongTrinh_GetLichSuKiemTra_Result> LichSuKiemTras
        {
            get => _lichSuKiemTras;
            set => SetProperty(ref _lichSuKiemTras, value);
        }
        private LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result _thongTinKiemTra;
        public LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result ThongTinKiemTra
        {
            get => _thongTinKiemTra;
            set => SetProperty(ref _thongTinKiemTra, value);
        }
        /// <summary>
        /// Starts true and turns false only when a detail lookup returns null; an exception in that
        /// lookup leaves it unchanged.
        /// </summary>
        private bool _isHaveThongTinKiemTra = true;
        public bool IsHaveThongTinKiemTra
        {
            get => _isHaveThongTinKiemTra;
            set => SetProperty(ref _isHaveThongTinKiemTra, value);
        }
        public System.Windows.Input.ICommand RefreshCommand { get; set; }
        public System.Windows.Input.ICommand RefreshKiemTraCommand { get; set; }

        public LichSuKiemTraViewModel(NugetNavigation.INavigationService navigationService
            , ILichSuCongTrinhDb lichSuCongTrinhDb
            , ConfigSettings.IConfigData configData
            , ConfigSettings.IConfigUserDialog configUserDialog) : base(navigationService)
        {
            this.lichSuCongTrinhDb = lichSuCongTrinhDb;
            this.configData = configData;
            this.configUserDialog = configUserDialog;
            // Reloads the list in the mode chosen at navigation; the IsBusy guard drops taps that
            // arrive while another command holds the flag.
            RefreshCommand = new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                if (giayphepid > 0)
                {
                    InitLichSuKiemTraGiayPhepXayDung();
                }
                else
                {
                    InitLichSuKiemTraKhongPhep();
                }
                IsBusy = false;
            });
            // Repeats the last detail query with the IDs that InitChiTietKiemTra left in
            // ParamServiceThongTinKiemTra, so it depends on InitControl having built that object.
            RefreshKiemTraCommand = new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                await InitChiTietKiemTra(ParamServiceThongTinKiemTra.QL_ViPhamXayDungID, ParamServiceThongTinKiemTra.ThongTinKiemTraID);
                IsBusy = false;
            });
        }
        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            // Only a new navigation loads data; other navigation types leave the list and the
            // request objects as they are.
            if (navigationType == NugetNavigation.NavigationType.New)
            {
                // Must run before either load, because both loads fill fields of the objects it
                // creates.
                InitControl();
                if (parameters.ContainsKey(GIAYPHEPXAYDUNGIDPARAM))
                {
                    // The unboxing cast needs a boxed long; a boxed int here would throw
                    // InvalidCastException.
                    giayphepid = (long)parameters[GIAYPHEPXAYDUNGIDPARAM];
                    InitLichSuKiemTraGiayPhepXayDung();
                }
                else if (parameters.ContainsKey(SONHAPARAM))
                {
                    // Address mode reads all seven address keys, and DuongID must also be a boxed
                    // long; the query itself takes the house number, street ID, ward code and
                    // district code.
                    soNha = (string)parameters[SONHAPARAM];
                    duongID = (long)parameters[DUONGIDPARAM];
                    tenDuong = (string)parameters[TENDUONGPARAM];
                    maPhuong = (string)parameters[MAPHUONGPARAM];
                    tenPhuong = (string)parameters[TENPHUONGPARAM];
                    maQuan = (string)parameters[MAQUANPARAM];
                    tenQuan = (string)parameters[TENQUANPARAM];
                    InitLichSuKiemTraKhongPhep();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        void InitControl()
        {
            ParamService = new LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param()
            {
                DonViID = configData.GetDonViID(),
                MaDonVi = configData.GetMaDonVi(),
                UserID = configData.GetUserID()
            };
            ParamServiceThongTinKiemTra = new LichSuCongTrinh_GetThongTinKiemTra_Param()
            {
                DonViID = configData.GetDonViID(),
                MaDonVi = configData.GetMaDonVi(),
                UserID = configData.GetUserID()
            };
            ParamServiceKhongPhep = new LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param()
            {
                DonViID = configData.GetDonViID(),
                MaDonVi = configData.GetMaDonVi(),
                UserID = configData.GetUserID()
            };
        }
        async Task InitLichSuKiemTraKhongPhep()
        {
            // Shows a black-masked loading dialog for the whole load; the finally block hides it
            // and clears IsLoadingInit even when the service throws.
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, Acr.UserDialogs.MaskType.Black);
            try
            {
                ParamServiceKhongPhep.SoNha = soNha;
                ParamServiceKhongPhep.DuongID = duongID;
                ParamServiceKhongPhep.MaPhuongXa = maPhuong;
                ParamServiceKhongPhep.MaQuanHuyen = maQuan;
                // If the call throws, LichSuKiemTras and IsHaveData keep their previous values and
                // the exception is only logged.
                LichSuKiemTras = await lichSuCongTrinhDb.LichSuCongTrinh_GetLichSuKiemTra_KhongPhep(ParamServiceKhongPhep);
                // IsHaveData is true only for a non-null, non-empty list; a null result and zero
                // rows both count as no data.
                if (_lichSuKiemTras != null && _lichSuKiemTras.Count > 0)
                {
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(LichSuKiemTraViewModel), nameof(InitLichSuKiemTraKhongPhep));
            }
            finally
            {
                this.configUserDialog.HideLoading();
                IsLoadingInit = false;
            }

        }
        async Task InitLichSuKiemTraGiayPhepXayDung()
        {
            IsLoadingInit = true;
            configUserDialog.ShowLoading(null, Acr.UserDialogs.MaskType.Black);
            try
            {
                // Same flow as the no-permit load, but the query is keyed only by the permit ID.
                ParamService.GiayPhepXayDungID = giayphepid;
                LichSuKiemTras = await lichSuCongTrinhDb.LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung(ParamService);
                if (_lichSuKiemTras != null && _lichSuKiemTras.Count > 0)
                {
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(LichSuKiemTraViewModel), nameof(InitLichSuKiemTraGiayPhepXayDung));
            }
            finally
            {
                configUserDialog.HideLoading();
                IsLoadingInit = false;
            }

        }
        /// <summary>
        /// Loads one inspection's detail. The IDs are stored first so RefreshKiemTraCommand can
        /// repeat the call. Service exceptions are logged here, so neither caller (the refresh, the
        /// page's tap on an inspection) is left loading.
        /// </summary>
        public async Task InitChiTietKiemTra(long viPhamID, long thongTinKiemTraID)
        {
            IsLoading = true;
            try
            {
            ParamServiceThongTinKiemTra.QL_ViPhamXayDungID = viPhamID;
            ParamServiceThongTinKiemTra.ThongTinKiemTraID = thongTinKiemTraID;
            // The branch follows the list's mode rather than the IDs passed in, so the detail
            // comes from the same query family as the list.
            if (giayphepid > 0)
            {
                var result = await lichSuCongTrinhDb.LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung(ParamServiceThongTinKiemTra);
                if (result != null)
                {
                    // FileBB holds file names joined by '@' and empty pieces are dropped, so a@@b@
                    // gives [a, b]; a null FileBB leaves LstFileBB null.
                    result.LstFileBB = result.FileBB?.Split(new char[] { '@' }).Where(x => !string.IsNullOrEmpty(x)).ToList();
                    ThongTinKiemTra = result;
                    IsHaveThongTinKiemTra = true;

                }
                else
                {
                    IsHaveThongTinKiemTra = false;
                }

            }
            else
            {
                var result = await lichSuCongTrinhDb.LichSuCongTrinh_GetThongTinKiemTra_KhongPhep(ParamServiceThongTinKiemTra);
                if (result != null)
                {
                    result.LstFileBB = result.FileBB?.Split(new char[] { '@' }).Where(x => !string.IsNullOrEmpty(x)).ToList();
                    // The no-permit result is copied into the permit result type so
                    // ThongTinKiemTra always holds one type; only these six fields carry over and
                    // the rest keep their defaults.
                    ThongTinKiemTra = new LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result()
                    {
                        CanBoKiemTra = result.CanBoKiemTra,
                        SoBB = result.SoBB,
                        NgayLapBB = result.NgayLapBB,
                        NgayKiemTraDuKien = result.NgayKiemTraDuKien,
                        NoiDungXuLyBB = result.NoiDungXuLyBB,
                        LstFileBB = result.LstFileBB
                    };
                    IsHaveThongTinKiemTra = true;

                }
                else
                {
                    IsHaveThongTinKiemTra = false;
                }
            }
            }
            catch (Exception ex)
            {
                // After a failure, ThongTinKiemTra and IsHaveThongTinKiemTra keep their earlier
                // values; IsLoading is still cleared below because every exception is caught here.
                WriteLogApp.ExceptionLog(ex, nameof(LichSuKiemTraViewModel), nameof(InitChiTietKiemTra));
            }
            IsLoading = false;


        }
        public override void Destroy()
        {
            // Dismisses any loading dialog that a list load may still be showing when the view
            // model is torn down.
            configUserDialog.HideLoading();
            base.Destroy();
        }
        /// <summary>
        /// The getter builds a new Command on each read; its string parameter is the file URL
        /// handed to the base navigation helper, guarded by IsBusy like the other commands.
        /// </summary>
        public System.Windows.Input.ICommand XemTapTinAlfrescoCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url, false);
            IsBusy = false;
        });
    }
}

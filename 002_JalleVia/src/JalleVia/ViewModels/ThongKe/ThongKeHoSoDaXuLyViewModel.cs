/*
 * Drives a chain of statistics pages that all use this one view-model type: ThongKeTheoCap,
 * ThongKeTheoPhongBan, ThongKeTheoLinhVuc, ThongKeOfOnlyLinhVuc (a chart) and ThongKeTheoLoaiHoSo.
 * On each page, OnNavigationAsync reads a LoaiThongKeHoSoDaXuLy value from the navigation
 * parameters. It stores the dates, LoaiTK, cap code and IDs it receives in private fields, then
 * starts the matching load, which fills one bound result property from App._connectAPI. The
 * commands copy those stored fields, plus the tapped item's value, into new parameters and
 * navigate to the next page with this same view-model type, so the fields carry the context down
 * each level. GoThongKeDanhSachHoSo leaves the chain for ThongKeIso_ListViewModel with its own
 * lower-case keys.
 */
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using JalleVia.Models;
using JalleVia.Views.ThongKe;
using JalleVia.ViewModels.Dashboard.TkeIso;
using Acr.UserDialogs;
namespace JalleVia.ViewModels.ThongKe
{
    public class ThongKeHoSoDaXuLyViewModel : ViewModelBase
    {
        #region Definition
        /// <summary>
        /// These constants are the navigation keys shared by every page of the chain. LoaiTKKey
        /// carries the LoaiTK string through unchanged, while LoaiThongKeParam selects which load
        /// OnNavigationAsync runs.
        /// </summary>
        public const string LoaiTKKey = "LoaiTKKey";
        public const string LoaiThongKeParam = "LoaiThongKe";
        public const string PhongBanIDParam = "PhongBanID";
        public const string LinhVucIDParam = "LinhVucID";
        public const string TenLinhVucParam = "TenLinhVuc";
        public const string CapCodeParam = "CapCode";

        /// <summary>
        /// The date keys are lower-case, and their values are kept as strings and passed to the API
        /// as received, without parsing.
        /// </summary>
        public const string TuNgayParam = "tungay";

        public const string DenNgayParam = "denngay";
        public const string TuNgayDenNgayParam = "TuNgayDenNgay";
        #endregion Definition

        #region Variables
        /// <summary>
        /// These context fields are filled by OnNavigationAsync and read by the commands to build
        /// the next page's parameters. An int field that is not supplied keeps its current value,
        /// which is 0 on a new instance.
        /// </summary>
        private int phongBanID;
        private int linhVucID;
        private string capCode;
        /// <summary>
        /// LoaiTK is never parsed here; it is forwarded as a string to the API calls and to every
        /// next page.
        /// </summary>
        string LoaiTK;
        private string tuNgay;
        private string denNgay;
        /// <summary>
        /// Only the parameterless InitData fills this and the CapXa property, each with the first
        /// row of its API result or null.
        /// </summary>
        private ThongKeHoSoDaXuLyTheoCapResult _thongKeHoSoDaXuLyTheoCapHuyen;
        public ThongKeHoSoDaXuLyTheoCapResult ThongKeHoSoDaXuLyTheoCapHuyen
        {
            get => _thongKeHoSoDaXuLyTheoCapHuyen;
            set => SetProperty(ref _thongKeHoSoDaXuLyTheoCapHuyen, value);
        }
        private ThongKeHoSoDaXuLyTheoCapResult _thongKeHoSoDaXuLyTheoCapXa;
        public ThongKeHoSoDaXuLyTheoCapResult ThongKeHoSoDaXuLyTheoCapXa
        {
            get => _thongKeHoSoDaXuLyTheoCapXa;
            set => SetProperty(ref _thongKeHoSoDaXuLyTheoCapXa, value);
        }
        private List<ThongKeHoSoDaXuLyTheoPhongBanResult> _thongKeHoSoDaXuLyTheoPhongBan;
        public List<ThongKeHoSoDaXuLyTheoPhongBanResult> ThongKeHoSoDaXuLyTheoPhongBan
        {
            get => _thongKeHoSoDaXuLyTheoPhongBan;
            set => SetProperty(ref _thongKeHoSoDaXuLyTheoPhongBan, value);
        }
        /// <summary>
        /// Two loads write this list: InitData(capCode, phongBanID) and BieuDo_InitData_ByLinhVuc.
        /// The field page and the chart page therefore bind the same property.
        /// </summary>
        private List<ThongKeHoSoDaXuLyTheoLinhVucResult> _thongKeHoSoDaXuLyTheoLinhVuc;
        public List<ThongKeHoSoDaXuLyTheoLinhVucResult> ThongKeHoSoDaXuLyTheoLinhVuc
        {
            get => _thongKeHoSoDaXuLyTheoLinhVuc;
            set => SetProperty(ref _thongKeHoSoDaXuLyTheoLinhVuc, value);
        }
        private List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult> _thongKeHoSoDaXuLyTheoLoaiHoSo;
        public List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult> ThongKeHoSoDaXuLyTheoLoaiHoSo
        {
            get => _thongKeHoSoDaXuLyTheoLoaiHoSo;
            set => SetProperty(ref _thongKeHoSoDaXuLyTheoLoaiHoSo, value);
        }
        private string _TuNgayDenNgay;
        public string TuNgayDenNgay
        {
            get => _TuNgayDenNgay;
            // The constant's text equals the property name and is passed to SetProperty as that
            // name, so the two must stay equal.
            set => SetProperty(ref _TuNgayDenNgay, value, TuNgayDenNgayParam);
        }
        private string _tenLinhVuc;
        public string TenLinhVuc
        {
            get => _tenLinhVuc;
            set => SetProperty(ref _tenLinhVuc, value, TenLinhVucParam);
        }
        #endregion Variables

        #region Commands

        public ICommand GoThongKePhongBan { get; set; }
        public ICommand GoThongKeLinhVuc { get; set; }
        public ICommand GoBieuDoThongKeOfOnlyLinhVuc { get; set; }
        public ICommand GoThongKeLinhVucQH { get; set; }
        public ICommand GoThongKeLoaiHoSo { get; set; }
        public ICommand GoThongKeDanhSachHoSo { get; set; }
        #endregion Commands

        public ThongKeHoSoDaXuLyViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The commands are built before any navigation arrives and read the context fields
            // only when executed.
            InitCommand();
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Navigation without the LoaiThongKe key skips all loading and only calls the base
            // handler.
            if (parameters.ContainsKey(LoaiThongKeParam))
            {
                // A missing date key leaves its field null, and then the commands omit both dates
                // from the next page's parameters.
                tuNgay = parameters.ContainsKey(TuNgayParam) ? parameters[TuNgayParam].ToString() : null;
                denNgay = parameters.ContainsKey(DenNgayParam) ? parameters[DenNgayParam].ToString() : null;
                if (parameters.ContainsKey(TuNgayDenNgayParam))
                {
                    TuNgayDenNgay = parameters[TuNgayDenNgayParam] as string;
                }
                if (parameters.ContainsKey(TenLinhVucParam))
                {
                    TenLinhVuc = parameters[TenLinhVucParam] as string;
                }
                if (parameters.ContainsKey(LoaiTKKey))
                {
                    LoaiTK = parameters[LoaiTKKey]?.ToString();
                }
                // The commands store the enum value itself, so ToString yields the member name and
                // Enum.Parse maps it back, e.g. ThongKeTheoLinhVuc to "ThongKeTheoLinhVuc" to
                // ThongKeTheoLinhVuc. A null value or an unknown name makes Enum.Parse throw, and
                // this method does not catch it.
                var loaiThongKe = (LoaiThongKeHoSoDaXuLy)Enum.Parse(typeof(LoaiThongKeHoSoDaXuLy), parameters[LoaiThongKeParam]?.ToString());
                switch (loaiThongKe)
                {
                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoCap:
                        // The load methods are async void, so each case starts its load and goes
                        // on to the base call without waiting for data.
                        InitData();
                        break;
                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoPhongBan:
                        if (parameters.ContainsKey(CapCodeParam))
                        {
                            capCode = parameters[CapCodeParam]?.ToString();
                        }
                        // When the key is absent, capCode keeps its earlier value, which is null
                        // on a new instance.
                        InitData(capCode);
                        break;
                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoLinhVuc:
                        if (parameters.ContainsKey(CapCodeParam))
                        {
                            capCode = parameters[CapCodeParam]?.ToString();
                        }
                        if (parameters.ContainsKey(PhongBanIDParam))
                        {
                            // This cast unboxes and needs a boxed int. GoThongKeLinhVuc supplies
                            // one, but GoThongKeLinhVucQH sends no PhongBanID, so on that path
                            // phongBanID keeps its current value.
                            phongBanID = (int)parameters[PhongBanIDParam];
                        }
                        InitData(capCode, phongBanID);
                        break;
                    case LoaiThongKeHoSoDaXuLy.ThongKeOfOnlyLinhVuc:

                        if (parameters.ContainsKey(CapCodeParam))
                        {
                            capCode = parameters[CapCodeParam]?.ToString();
                        }
                        // The null check guards the unboxing cast. Without the key, the ID stays 0
                        // on a new instance and the load is called with "0".
                        if (parameters.ContainsKey(LinhVucIDParam) && parameters[LinhVucIDParam] != null)
                        {
                            linhVucID = (int)parameters[LinhVucIDParam];
                        }
                        // The API takes the field ID as text, e.g. 17 becomes "17".
                        BieuDo_InitData_ByLinhVuc(linhVucID.ToString());
                        break;
                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoLoaiHoSo:
                        if (parameters.ContainsKey(CapCodeParam))
                        {
                            capCode = parameters[CapCodeParam]?.ToString();
                        }
                        if (parameters.ContainsKey(PhongBanIDParam) && parameters[PhongBanIDParam] != null)
                        {
                            // Parsing from ToString accepts either a boxed int or numeric text, so
                            // 12 and "12" both give 12; non-numeric text throws FormatException.
                            phongBanID = int.Parse(parameters[PhongBanIDParam].ToString());
                        }
                        if (parameters.ContainsKey(LinhVucIDParam) && parameters[LinhVucIDParam] != null)
                        {
                            linhVucID = int.Parse(parameters[LinhVucIDParam].ToString());
                        }

                        InitData(capCode, phongBanID, linhVucID);
                        break;
                    default:
                        break;
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private void InitCommand()
        {
            // This last step takes the command's int argument as loaiHoSo and sends this page's
            // stored context under lower-case keys that differ from the constants. Unlike the
            // other commands, it has no IsBusy guard and adds both dates even when they are null.
            GoThongKeDanhSachHoSo = new Command<int>(async (value) =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("donViID", phongBanID);
                parameters.Add("cap", capCode);
                parameters.Add("linhVuc", linhVucID);
                parameters.Add("loaiHoSo", value);
                parameters.Add("loaiTK", LoaiTK);
                parameters.Add("tuNgay", tuNgay);
                parameters.Add("denNgay", denNgay);
                await NavigationService.NavigateToAsync(typeof(ThongKeIso_ListViewModel), parameters);

            });
            GoThongKePhongBan = new Command<string>(async (_cap) =>
            {
                // IsBusy is shared by all commands of this instance, so a second tap while a
                // navigation is awaited is ignored until IsBusy is cleared after the await.
                if (IsBusy) { return; }

                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                // This value makes the next page's OnNavigationAsync run InitData(capCode), and
                // the _cap argument becomes that page's capCode.
                parameters.Add(LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoPhongBan);
                parameters.Add(LoaiTKKey, LoaiTK);
                parameters.Add(CapCodeParam, _cap);
                // Dates go forward only as a pair: if either is null, neither key is added and the
                // next page's date fields stay null.
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }
                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoPhongBanView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;
            });
            // The int argument becomes the next page's PhongBanID, and capCode comes from this
            // page's own context.
            GoThongKeLinhVuc = new Command<int>(async (_phongBanID) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add(LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoLinhVuc);
                parameters.Add(LoaiTKKey, LoaiTK);
                parameters.Add(CapCodeParam, capCode);
                parameters.Add(PhongBanIDParam, _phongBanID);
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }

                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoLinhVucView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;
            });
            // This opens the same ThongKeTheoLinhVuc page as GoThongKeLinhVuc, but from a cap code
            // argument and without PhongBanID. The receiving page therefore loads with whatever
            // phongBanID it already holds.
            GoThongKeLinhVucQH = new Command<string>(async (_cap) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add(LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoLinhVuc);
                parameters.Add(LoaiTKKey, LoaiTK);
                parameters.Add(CapCodeParam, _cap);
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }

                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoLinhVucView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;

            });

            // The tapped row's linhVucId and tenLinhVuc are sent, plus TuNgayDenNgay so the chart
            // page can show the name and range text. TuNgayDenNgay is added even when null.
            GoBieuDoThongKeOfOnlyLinhVuc = new Command<ThongKeHoSoDaXuLyTheoLinhVucResult>(async (ThongKeHoSoDaXuLyTheoLinhVucResult value) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add(LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeOfOnlyLinhVuc);
                parameters.Add(LoaiTKKey, LoaiTK);
                parameters.Add(CapCodeParam, capCode);
                parameters.Add(LinhVucIDParam, value.linhVucId);
                parameters.Add(TenLinhVucParam, value.tenLinhVuc);
                parameters.Add(TuNgayDenNgayParam, TuNgayDenNgay);
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }

                await NavigationService.NavigateToAsync<BieuDoThongKeHoSoDXLByLinhVucView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;

            });
            
            // This carries phongBanID from this page's context and the tapped field ID, so the
            // next page parses both and calls the three-argument InitData.
            GoThongKeLoaiHoSo = new Command<int>(async (_linhVucID) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add(LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoLoaiHoSo);
                parameters.Add(CapCodeParam, capCode);
                parameters.Add(LoaiTKKey, LoaiTK);
                parameters.Add(PhongBanIDParam, phongBanID);
                parameters.Add(LinhVucIDParam, _linhVucID);
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }

                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoLoaiHoSoView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;

            });
        }

        /// <summary>
        /// Two API calls run in sequence, one per cap code, and only the first row of each is kept.
        /// If the first call throws, the second is skipped and both properties keep their earlier
        /// values.
        /// </summary>
        public async void InitData()
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu");
                var lstCapHuyen = await App._connectAPI.ThongKeHoSoDaXuLyTheoCap("capHuyen", tuNgay, denNgay);
                ThongKeHoSoDaXuLyTheoCapHuyen = lstCapHuyen?.FirstOrDefault();

                var lstCapXa = await App._connectAPI.ThongKeHoSoDaXuLyTheoCap("capXa", tuNgay, denNgay);
                ThongKeHoSoDaXuLyTheoCapXa = lstCapXa?.FirstOrDefault();

                // Data counts as present when at least one cap code returned a row.
                this.IsHaveData = ThongKeHoSoDaXuLyTheoCapHuyen != null || ThongKeHoSoDaXuLyTheoCapXa != null;
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center Crashes and swallowed, so the page keeps
                // whatever it showed before, and the finally block hides the loading indicator in
                // every case.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }

        public async void InitData(string capCode)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu");
                ThongKeHoSoDaXuLyTheoPhongBan = await App._connectAPI.ThongKeHoSoDaXuLy_DanhSachPhongBan(capCode, tuNgay, denNgay);
                // With a null list, the lifted comparison null > 0 evaluates to false. So null,
                // empty and 3 items give false, false and true.
                this.IsHaveData = ThongKeHoSoDaXuLyTheoPhongBan?.Count > 0;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }

        public async void InitData(string capCode, int phongBanID)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu");
                // The capCode parameter shadows the field of the same name; OnNavigationAsync
                // passes the field, so both hold the same value. LoaiTK and the dates come from
                // fields.
                ThongKeHoSoDaXuLyTheoLinhVuc = await App._connectAPI.ThongKeHoSoDaXuLy_DanhSachLinhVuc(LoaiTK, capCode, phongBanID, tuNgay, denNgay);
                this.IsHaveData = ThongKeHoSoDaXuLyTheoLinhVuc?.Count > 0;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }
        public async void BieuDo_InitData_ByLinhVuc(string linhVucID)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu");
                // This writes the same list property as InitData(capCode, phongBanID), so the
                // chart page binds ThongKeHoSoDaXuLyTheoLinhVuc as well.
                ThongKeHoSoDaXuLyTheoLinhVuc = await App._connectAPI.ThongKeHoSoDaXuLy_GetDungHanbyLinhvuctheotuan(LoaiTK, linhVucID, tuNgay, denNgay);
                this.IsHaveData = ThongKeHoSoDaXuLyTheoLinhVuc?.Count > 0;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }
        public async void InitData(string capCode, int phongBanID, int linhVucID)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu");
                // The cap code and both IDs come from the parameters, while LoaiTK and the dates
                // come from the fields.
                ThongKeHoSoDaXuLyTheoLoaiHoSo = await App._connectAPI.ThongKeHoSoDaXuLy_DanhSachLoaiHoSo(LoaiTK, capCode, phongBanID, linhVucID, tuNgay, denNgay);
                this.IsHaveData = ThongKeHoSoDaXuLyTheoLoaiHoSo?.Count > 0;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }
        public override void Destroy()
        {
            // This hides the loading indicator in case a load started by OnNavigationAsync is
            // still running when the page is torn down, because that load's own finally runs only
            // once it completes.
            App._common.HideLoading();
            base.Destroy();
        }
    }
}

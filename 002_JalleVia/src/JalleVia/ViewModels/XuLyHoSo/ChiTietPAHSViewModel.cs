/*
 * Shows one reported file with its thread of feedback messages. From here the user can post a new
 * message, toggle follow status, open attached media, or go on to handle or forward the file.
 * OnNavigationAsync stores the incoming ID and the flags the page was opened with, then starts
 * GetChiTietVP without awaiting it, so ChitietVP, PhanAnhVP and the sender fields fill in later.
 * GetChiTietVP and GuiPhanAnhViPham each replace PhanAnhVP and then set per-message layout and
 * colour properties by the same rule, so the two loops must stay in step. Most commands that await
 * work share the IsBusy flag to drop taps while one is running.
 */
using JalleVia.Commons;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.MenuLeft;
using JalleVia.ViewModels.Modal;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyHoSo
{
    /// <summary>  
    /// ViewModel dùng chi tiết phản ánh hồ sơ.  
    /// </summary>  
    public class ChiTietPAHSViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Holds the file detail from the server, with URL1 to URL3 already prefixed by
        /// App._connectAPI.Url_Web in GetChiTietVP. It stays null until that call finishes.
        /// XuLyPAHSCommand returns early on null and XemMediaTapped reads it through ?.
        /// </summary>
        ViPhamDetail _chitietVP;
        /// <summary>
        /// Taken from the "IsXuLy" navigation parameter, while IsXuLyLai depends only on whether
        /// the "IsXuLyLai" key is present.
        /// </summary>
        bool _isXuLy;
        bool _isXuLyLai;
        bool _isQuanTam;

        /// <summary>
        /// Set from the "ViPhamID" navigation parameter and reused by QuanTamCommnand to identify
        /// the file in its server call.
        /// </summary>
        string viPhamID;
        string _noiDungPhanAnh;
        string _tenNguoiPhanAnh;
        string thongTinLienLac;

        /// <summary>
        /// Backing list for the message thread. Each element's GridColunm, Margin, Side and colour
        /// fields are overwritten by this class every time the list is loaded or replaced.
        /// </summary>
        ObservableCollection<PhananhViPham> _phananhVP;
        #endregion

        #region Binding
        /// <summary>  
        /// _chitietVP.  
        /// </summary>  
        /// <value>_chitietVP</value>  
        public ViPhamDetail ChitietVP
        {
            get { return _chitietVP; }
            set { SetProperty(ref _chitietVP, value); }
        }

        /// <summary>  
        /// _isXuLy.  
        /// </summary>  
        /// <value>_isXuLy</value>  
        public bool IsXuLy
        {
            get { return _isXuLy; }
            set { SetProperty(ref _isXuLy, value); }
        }

        /// <summary>  
        /// _isXuLyLai.  
        /// </summary>  
        /// <value>_isXuLyLai</value>  
        public bool IsXuLyLai
        {
            get { return _isXuLyLai; }
            set { SetProperty(ref _isXuLyLai, value); }
        }

        /// <summary>  
        /// _isQuanTam.  
        /// </summary>  
        /// <value>_isQuanTam</value>  
        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set { SetProperty(ref _isQuanTam, value); }
        }

        /// <summary>  
        /// _noiDungPhanAnh.  
        /// </summary>  
        /// <value>_noiDungPhanAnh</value>  
        public string NoiDungPhanAnh
        {
            get { return _noiDungPhanAnh; }
            set { SetProperty(ref _noiDungPhanAnh, value); }
        }

        /// <summary>  
        /// _tenNguoiPhanAnh.  
        /// </summary>  
        /// <value>_tenNguoiPhanAnh</value>  
        public string TenNguoiPhanAnh
        {
            get { return _tenNguoiPhanAnh; }
            set { SetProperty(ref _tenNguoiPhanAnh, value); }
        }
        public string ThongTinLienLac
        {
            get { return thongTinLienLac; }
            set { SetProperty(ref thongTinLienLac, value); }
        }

        bool _traLoiPhanAnh;
        public bool TraLoiPhanAnh
        {
            get { return _traLoiPhanAnh; }
            set { SetProperty(ref _traLoiPhanAnh, value); }
        }

        /// <summary>
        /// Each read of HienPhanAnh builds a new Command that flips TraLoiPhanAnh, so every binding
        /// gets its own command instance acting on the same flag.
        /// </summary>
        public Command HienPhanAnh => new Command(() => TraLoiPhanAnh = !TraLoiPhanAnh);

        /// <summary>  
        /// _phananhVP.  
        /// </summary>  
        /// <value>_phananhVP</value>  
        public ObservableCollection<PhananhViPham> PhanAnhVP
        {
            get { return _phananhVP; }
            set { SetProperty(ref _phananhVP, value); }
        }
        #endregion

        #region Commands

        /// <summary>  
        /// Gui phan anh command.  
        /// </summary>  
        /// <value>The gui phan anh command.</value>  
        public Command GuiPhanAnhCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Only the message text is checked here. The sender name and contact sent with
                    // it come from the last thread entry loaded in GetChiTietVP. GuiPhanAnhViPham
                    // is async void and not awaited, so this command returns before the send
                    // completes.
                    if (!string.IsNullOrEmpty(NoiDungPhanAnh))
                    {
                        GuiPhanAnhViPham();
                    }
                    else
                    {
                        App._common.Toast("Vui lòng nhập nội dung.", 3000, 3, "", "");
                    }

                });
            }
        }

        /// <summary>  
        /// Quan tam command.  
        /// </summary>  
        /// <value>The quan tam command.</value>  
        public Command QuanTamCommnand
        {
            get
            {
                // The ViPhamDetail parameter is not read. The call identifies the file by viPhamID
                // and uses the current user and unit IDs from App._appSetting.
                return new Command<ViPhamDetail>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var list = await App._connectAPI.HoSoQuanTam(viPhamID, App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    if (list != null)
                    {
                        // Takes the new follow state from the first returned row. An empty list
                        // keeps the current value, and a null list skips the update entirely.
                        IsQuanTam = list.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>  
        /// Xu ly pahs command.  
        /// </summary>  
        /// <value>The xu ly pahs command.</value>  
        public Command XuLyPAHSCommand
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    if (ChitietVP == null)
                    {
                        return;
                    }
                    // The command parameter picks the target page. "1" opens XuLyPAHSViewModel,
                    // and any other value, null included, opens ChuyenPAHSViewModel. Both receive
                    // the same PhanAnhHoSoID and TinhTrangID keys, and ChuyenPAHSViewModel stores
                    // PhanAnhHoSoID as _pahsId.
                    if (item == "1")
                    {
                        NavigationParameters keyValues = new NavigationParameters();
                        // ChitietVP is filled in by GetChiTietVP without being awaited, so a tap
                        // before it loads returns early above.
                        keyValues.Add("PhanAnhHoSoID", ChitietVP.phanAnhHoSoID);
                        keyValues.Add("TinhTrangID", ChitietVP.TinhTrangID);
                        await NavigationService.NavigateToAsyncWithPage(typeof(XuLyPAHSViewModel), keyValues, NavigationType.Animated);
                    }
                    else
                    {
                        NavigationParameters keyValues = new NavigationParameters();
                        keyValues.Add("PhanAnhHoSoID", ChitietVP.phanAnhHoSoID);
                        keyValues.Add("TinhTrangID", ChitietVP.TinhTrangID);
                        await NavigationService.NavigateToAsyncWithPage(typeof(ChuyenPAHSViewModel), keyValues, NavigationType.Animated);
                    }
                });
            }
        }

        /// <summary>  
        /// Xem media tapped command.  
        /// </summary>  
        /// <value>The xem media tapped command.</value>  
        public Command XemMediaTapped => new Command<object>(async (url) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                NavigationParameters keyValues = new NavigationParameters();
                // The tapped item is read by property name through GetValObjDy. Its "Vitri" value
                // becomes the start position passed on as "Pos".
                int? pos = (int?)App._common.GetValObjDy(url, "Vitri");
                string urlVeiw = (string)App._common.GetValObjDy(url, "Url");

                List<string> imgUrl = new List<string>();
                // Builds the gallery from the non-empty URLs in order. For example, with URL1
                // empty and URL2 and URL3 set, the list has two entries and URL2 sits at index 0.
                // These URLs already carry the Url_Web prefix from GetChiTietVP, so nothing is
                // added here.
                if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                {
                    imgUrl.Add(ChitietVP?.URL1);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                {
                    imgUrl.Add(ChitietVP?.URL2);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                {
                    imgUrl.Add(ChitietVP?.URL3);
                }
                keyValues.Add("ImgURL", imgUrl);
                // Only this path passes "Loai" set to "Link"; XemTapTinTapped leaves the key out.
                keyValues.Add("Loai", "Link");
                keyValues.Add("Pos", pos);

                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), keyValues);
                IsBusy = false;
            }
            catch (Exception)
            {
                // Clears IsBusy so that a failed open does not block later taps on this page.
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }
        });

        /// <summary>  
        /// Xem tap tin tapped command.  
        /// </summary>  
        /// <value>The xem tap tin tapped command.</value>  
        public Command XemTapTinTapped => new Command<string>(async (url) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                NavigationParameters keyValues = new NavigationParameters();

                List<string> html = new List<string>();
                // The argument packs several relative paths separated by '@', and each non-empty
                // piece gets App._connectAPI.Url_Web prepended. For "a.pdf@@b.jpg" the empty
                // middle piece is skipped and the list holds two full URLs. A null or empty
                // argument sends an empty list.
                if (!string.IsNullOrEmpty(url))
                {
                    string[] html2 = url.Split('@');
                    foreach(var item in html2)
                    {
                        if(!string.IsNullOrEmpty(item))
                        {
                            html.Add(App._connectAPI.Url_Web + item);
                        }
                    }
                }
                keyValues.Add("ImgURL", html);
                // The viewer always starts at the first entry here, unlike XemMediaTapped, which
                // passes the tapped position.
                keyValues.Add("Pos", 0);

                await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), keyValues);
                IsBusy = false;
            }
            catch (Exception)
            {
                // Clears IsBusy so that a failed open does not block later taps.
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }
        });
        #endregion

        #region Load Data
        /// <summary>  
        /// Initializes a new instance of the <see cref="ChiTietPAHSViewModel"/> class.  
        /// </summary>  
        /// <param name="navigationService">The navigation service.</param>  
        public ChiTietPAHSViewModel(INavigationService navigationService)
        : base(navigationService)
        {

        }
        #endregion

        #region Task

        /// <summary>  
        /// Ons the navigation async.  
        /// </summary>  
        /// <param name="parameters">The parameters.</param>  
        /// <param name="navigationType">Type of the navigation.</param>  
        /// <returns>The navigation async.</returns>  
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Without a "ViPhamID" key nothing is loaded, and IsXuLyLai and IsXuLy keep their
                // previous values.
                if (parameters.ContainsKey("ViPhamID"))
                {
                    viPhamID = parameters["ViPhamID"].ToString();
                    // GetChiTietVP is async void and not awaited. The flags below are set and the
                    // base call runs before the detail arrives.
                    GetChiTietVP(viPhamID);

                    // Only the presence of "IsXuLyLai" counts and its value is ignored, so a key
                    // passed with false still sets the flag to true.
                    if (parameters.ContainsKey("IsXuLyLai"))
                    {
                        IsXuLyLai = true;
                    }
                    else
                    {
                        IsXuLyLai = false;
                    }

                    if (parameters.ContainsKey("IsXuLy"))
                    {
                        // This reads the value and casts it to bool. A missing key leaves IsXuLy
                        // unchanged, and a non-bool value throws, which the empty catch below
                        // swallows.
                        IsXuLy = (bool)parameters["IsXuLy"];
                    }
                }
            }
            catch (Exception)
            {
            }
            // The base handler runs on every path, including after a swallowed exception.
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>  
        /// Gets the chi tiet vp.  
        /// </summary>  
        /// <param name="viphamID">The viphamid.</param>  
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                ViPhamDetail vp_detail = new ViPhamDetail();
                var listVp = await App._connectAPI.PhanAnhHoSo_Detail(viphamID);
                if (listVp != null)
                {
                    ViPhamDetail vp_item = listVp.hoso;
                    // PhanAnhVP is assigned before ChitietVP, so the thread can appear on screen
                    // before the file detail.
                    PhanAnhVP = listVp.Phananh;
                    if (vp_item != null)
                    {
                        // The initial follow state comes from the detail; QuanTamCommnand updates
                        // it later from its own server call.
                        IsQuanTam = vp_item.QuanTam;
                        // Relative attachment paths become full URLs by prepending Url_Web. Empty
                        // ones are left as they are so that XemMediaTapped can skip them.
                        if (!string.IsNullOrEmpty(vp_item.URL1))
                        {
                            vp_item.URL1 = App._connectAPI.Url_Web + vp_item.URL1;
                        }
                        if (!string.IsNullOrEmpty(vp_item.URL2))
                        {
                            vp_item.URL2 = App._connectAPI.Url_Web + vp_item.URL2;
                        }
                        if (!string.IsNullOrEmpty(vp_item.URL3))
                        {
                            vp_item.URL3 = App._connectAPI.Url_Web + vp_item.URL3;
                        }

                    }
                    // ChitietVP is assigned even when vp_item is null, so XuLyPAHSCommand keeps
                    // returning early in that case.
                    ChitietVP = vp_item;
                    if (PhanAnhVP != null)
                    {
                        // Sender name and contact are copied from the last entry in the thread,
                        // and GuiPhanAnhViPham sends these values with each new message.
                        TenNguoiPhanAnh = PhanAnhVP[PhanAnhVP.Count() - 1].TenNguoiPhanAnh;
                        ThongTinLienLac = PhanAnhVP[PhanAnhVP.Count() - 1].ThongTinLienLac;
                        foreach (var item in PhanAnhVP)
                        {
                            if (item != null)
                            {
                                // Messages with no NguoiPhanHoi go in column 0, aligned Start,
                                // with a grey background and dark text. All others go in column 1,
                                // aligned End, with a blue background and white text and time. The
                                // colours are looked up by resource key, and a missing key throws
                                // into the catch below, leaving the remaining items unstyled.
                                if (item.NguoiPhanHoi == null)
                                {
                                    item.GridColunm = 0;
                                    item.Margin = "right";
                                    item.Side = "Start";
                                    item.Color = (Color)Application.Current.Resources["BackgroundGrayLight"];
                                    item.ColorText = (Color)Application.Current.Resources["ColorBlack"];
                                    item.ColorTextTime = (Color)Application.Current.Resources["ColorGrey"];
                                }
                                else
                                {
                                    item.Margin = "left";
                                    item.GridColunm = 1;
                                    item.Side = "End";
                                    item.Color = (Color)Application.Current.Resources["ColorBlueDetail"];
                                    item.ColorText = Color.White;
                                    item.ColorTextTime = item.ColorText;
                                }

                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, and the page keeps whatever was assigned
                // before the failure.
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Method

        /// <summary>  
        /// Gui phan anh vi pham.  
        /// </summary>  
        private async void GuiPhanAnhViPham()
        {
            try
            {
                // The request uses the loaded file's phanAnhHoSoID, the sender fields from the
                // last thread entry, the current UserName and the typed text. A null ChitietVP
                // throws here and ends in the catch below.
                var GuiPhanAnh = await App._connectAPI.PhanAnhIns(ChitietVP.phanAnhHoSoID.ToString(), TenNguoiPhanAnh, ThongTinLienLac,
                  App._appSetting.UserName, NoiDungPhanAnh, "2");
                if (GuiPhanAnh != null)
                {
                    // The text is cleared only on success; on a null result the typed message
                    // stays for another attempt.
                    NoiDungPhanAnh = null;

                    // The list returned by the server replaces the whole thread, so nothing from
                    // the previous list is kept or merged.
                    PhanAnhVP = new ObservableCollection<PhananhViPham>(GuiPhanAnh?.PhanAnhList);
                    List<string> listToken = new List<string>();
                    listToken.AddRange(GuiPhanAnh?.PhanAnhToken.Select(x => x.Token));
                    // The push is tagged with the file ID from the first token entry, so the push
                    // is skipped when the token list is empty.
                    if (listToken.Count > 0)
                        await App._connectAPI.PushNotifiAsync(listToken, "Có phản ánh", "Phản ánh sau xử lý", GuiPhanAnh?.PhanAnhToken[0].ViPhamID.ToString(), "PASXL");
                    // Same styling rule as in GetChiTietVP; a change to one loop needs the same
                    // change in the other.
                    foreach (var item in PhanAnhVP)
                    {
                        if (item != null)
                        {
                            if (item.NguoiPhanHoi == null)
                            {
                                item.GridColunm = 0;
                                item.Margin = "right";
                                item.Side = "Start";
                                item.Color = (Color)Application.Current.Resources["BackgroundGrayLight"];
                                item.ColorText = (Color)Application.Current.Resources["ColorBlack"];
                                item.ColorTextTime = (Color)Application.Current.Resources["ColorGrey"];
                            }
                            else
                            {
                                item.Margin = "left";
                                item.GridColunm = 1;
                                item.Side = "End";
                                item.Color = (Color)Application.Current.Resources["ColorBlueDetail"];
                                item.ColorText = Color.White;
                                item.ColorTextTime = item.ColorText;
                            }
                        }
                    }
                    App._common.Toast("Đã gửi phản ánh", 2000, 3, "", "");
                }
                else
                {
                    // A null result from the server shows this failure toast and leaves the thread
                    // and text unchanged.
                    App._common.Toast("Chưa gửi được vui lòng thử lại sau", 2000, 3, "style", "background");
                }
            }
            catch (Exception ex)
            {
                // Exceptions skip both toasts and are only written to the console.
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Go Home
        /// <summary>
        /// đi dến trang chủ.
        /// </summary>
        /// <value>The go home command.</value>
        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // Passes the three view model types as one list, in this order, and clears
                    // IsBusy after the navigation completes.
                    await NavigationService.NavigateToAsync
                       (new List<Type>
                           {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(Dashboard_MainViewModel)
                           });
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}

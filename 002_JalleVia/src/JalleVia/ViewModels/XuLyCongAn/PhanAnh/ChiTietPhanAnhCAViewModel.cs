/*
 * Shows one violation report and its thread of feedback messages on a police-handling page. It
 * lets the user post a new message, toggle follow status and open attached images or files.
 * Navigating in with ViPhamID and TinhTrangID starts GetChiTietVP, which sets the status flags,
 * loads the detail and turns relative media paths into full ones with Url_Web. It also styles each
 * message as a left or right bubble depending on whether NguoiPhanHoi is set. Sending relies on
 * viphamid stored at navigation and on ChitietVP being loaded, and the commands and sending all
 * return early while IsBusy is set.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.VPTT;
using JalleVia.Services.ApiConnect;
using PanCardView.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Syncfusion.SfListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.XuLyCongAn.PhanAnh
{
    public class ChiTietPhanAnhCAViewModel : ViewModelBase
    {
        public ChiTietPhanAnhCAViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The shimmer placeholder shows from construction until GetChiTietVP finishes, whether
            // it succeeds or throws.
            IsLoadShimmer = true;
        }
        /// <summary>
        /// Set from navigation parameters in OnNavigatedTo; viphamid is the report ID later passed
        /// to PhanAnhIns when sending.
        /// </summary>
        private string viphamid;
        private string tinhtrang;
        private ObservableCollection<PhananhViPham> _phananhVP;
        private ObservableCollection<PhanAnhTraVe> _sauGuiPhanAnh;
        private bool _xuLyTaiCho;
        private bool _isQuyetDinh;
        private string _noiDungPhanAnh;
        private string _tenNguoiPhanAnh;
        private string thongTinLienLac;
        private bool _isPAHS;
        private bool _isQuanTam;
        private ViPhamDetail _chitietVP;
        public ObservableCollection<PhananhViPham> PhanAnhVP { get => _phananhVP; set => SetProperty(ref _phananhVP, value); }
        public ObservableCollection<PhanAnhTraVe> SauGuiPhanAnh { get => _sauGuiPhanAnh; set => SetProperty(ref _sauGuiPhanAnh, value); }
        public bool XuLyTaiCho { get => _xuLyTaiCho; set => SetProperty(ref _xuLyTaiCho, value); }
        public bool IsQuyetDinh { get => _isQuyetDinh; set => SetProperty(ref _isQuyetDinh, value); }
        public string NoiDungPhanAnh { get => _noiDungPhanAnh; set => SetProperty(ref _noiDungPhanAnh, value); }
        public string TenNguoiPhanAnh { get => _tenNguoiPhanAnh; set => SetProperty(ref _tenNguoiPhanAnh, value); }
        public string ThongTinLienLac { get => thongTinLienLac; set => SetProperty(ref thongTinLienLac, value); }
        public bool IsPAHS { get => _isPAHS; set => SetProperty(ref _isPAHS, value); }
        public Command GuiPhanAnhCommand
        {
            // A new Command is built on every read, and GuiPhanAnhViPham is async void, so the
            // command fires it without waiting for it to finish.
            get => new Command(() =>
            {
                GuiPhanAnhViPham();
            });
        }
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only the presence of ViPhamID is checked, so TinhTrangID is assumed to come with it.
            // Both are turned into strings before use.
            if (parameters.ContainsKey("ViPhamID"))
            {
                viphamid = parameters["ViPhamID"].ToString();
                tinhtrang = parameters["TinhTrangID"].ToString();
                GetChiTietVP(parameters["ViPhamID"].ToString(), parameters["TinhTrangID"].ToString());
            }
        }
        public bool IsQuanTam { get => _isQuanTam; set => SetProperty(ref _isQuanTam, value); }
        public ICommand QuanTamCommnand => new Command(async () =>
        {
            // Returns early until the detail has loaded, because the request needs
            // ChitietVP.ViPhamID.
            if (IsBusy || ChitietVP == null)
                return;
            IsBusy = true;
            var result = await _connectAPI.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), _appSetting.UserID.ToString(), _appSetting.DonViID.ToString());
            if (result != null)
            {
                // Broadcasts the report ID under "_itemViPham" so other subscribers can refresh
                // that item. It is sent only when the server returned a non-null result.
                MessagingCenter.Send<string>(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                // Uses IsQuanTam from the first returned row; an empty result or a null value
                // leaves the current state unchanged.
                IsQuanTam = result.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
            }
            IsBusy = false;
        });
        public ICommand XemMediaCommand => new Command<dynamic>(async (dynamic url) =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                NavigationParameters para = new NavigationParameters();
                // The command parameter is dynamic; its Vitri value becomes the starting position
                // in the viewer.
                var pos = _common.GetValObjDy(url, "Vitri");
                var link = _common.GetValObjDy(url, "Url");
                List<string> lst = new List<string>();
                // Collects URL1 to URL3, skipping empty ones; these are already full URLs because
                // GetChiTietVP prefixed them. For example, an empty URL1 with URL2 and URL3 set
                // gives the two-item list [URL2, URL3].
                if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                {
                    lst.Add(ChitietVP?.URL1);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                {
                    lst.Add(ChitietVP?.URL2);
                }
                if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                {
                    lst.Add(ChitietVP?.URL3);
                }
                para.Add("ImgURL", lst);
                para.Add("Loai", "Link");
                para.Add("Pos", pos);
                await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), para);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clears the busy flag on failure so the other commands are not left blocked after
                // a navigation error.
                IsBusy = false;
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                Debugger.Break();
            }
        });
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters para = new NavigationParameters();
            var lst = new List<string>();
            // tep holds '@'-separated relative paths, and empty segments are dropped. For example,
            // "a.jpg@@b.pdf" gives Url_Web+"a.jpg" and Url_Web+"b.pdf". A null or empty tep still
            // opens the viewer, with an empty list.
            if (!string.IsNullOrEmpty(tep))
            {
                foreach (string item1 in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(item1))
                    {
                        lst.Add(_connectAPI.Url_Web + item1);
                    }
                }
            }
            para.Add("ImgURL", lst);
            para.Add("Loai", "Link");
            // Always opens at the first file.
            para.Add("Pos", 0);
            await NavigationService.NavigateAsync(new Uri("Modal_ViewMedia", UriKind.Relative), para);
            IsBusy = false;
        });
        /// <summary>
        /// Posts NoiDungPhanAnh together with the contact fields to the server and replaces the
        /// message thread with the list the server returns. It needs ChitietVP to be loaded for
        /// PhuongID; otherwise the call throws and the catch block logs the error.
        /// </summary>
        private async void GuiPhanAnhViPham()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var result = await _connectAPI.PhanAnhIns(viphamid, _appSetting.UserName, NoiDungPhanAnh, "2", ChitietVP.PhuongID.ToString(), TenNguoiPhanAnh, ThongTinLienLac, "PACA");
                if (result != null)
                {
                    // Gathers only the non-empty device tokens from the returned rows so the
                    // notification goes to devices that can receive it.
                    var tokenCongAn = result?.PhanAnhToken?.Where(x => !string.IsNullOrEmpty(x.Token))?.Select(x => x.Token)?.ToList();
                    // Pushes whenever any token rows came back and uses the first row's ViPhamID
                    // as the payload. The token list itself may still be empty if no row had a
                    // token.
                    if (result?.PhanAnhToken?.Count > 0)
                    {
                        await _connectAPI.PushNotifiAsync(tokenCongAn, "Có phản hồi", "Có phản hồi về phản ánh", result?.PhanAnhToken[0]?.ViPhamID.ToString(), "VPTT");
                    }
                    // Clears the input box only after the server accepted the message.
                    NoiDungPhanAnh = null;

                    // The whole collection is replaced, not appended to, so the list view shows
                    // exactly the server's current thread.
                    PhanAnhVP = new ObservableCollection<PhananhViPham>(result?.PhanAnhList);
                    foreach (var item in PhanAnhVP)
                    {
                        if (item != null)
                        {
                            // Messages with no NguoiPhanHoi sit in column 0 on the start side as
                            // grey bubbles with black text; replies go in column 1 on the end side
                            // as blue bubbles with white text. The same styling runs in
                            // GetChiTietVP, so the two blocks must stay in sync.
                            if (item.NguoiPhanHoi == null)
                            {
                                item.GridColunm = 0;
                                item.Margin = "right";
                                item.Side = "Start";
                                item.Color = (Color)Application.Current.Resources["BackgroundGrayLight"];
                                item.ColorText = (Color)Application.Current.Resources["ColorBlack"];
                                item.ColorTextTime = (Color)Application.Current.Resources["ColorGreyText"];
                            }
                            else
                            {
                                item.Margin = "left";
                                item.GridColunm = 1;
                                item.Side = "End";
                                item.Color = (Color)Application.Current.Resources["ColorBlue"];
                                item.ColorText = Color.White;
                                item.ColorTextTime = item.ColorText;
                            }
                        }
                    }

                    _common.Toast("Đã gửi phản ánh", 2000, PopupPostionsEnum.Bot);
                }
                else
                {
                    _common.Toast("Chưa gửi được vui lòng thử lại sau", 2000, PopupPostionsEnum.Bot);
                }
                result = null;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                Debugger.Break();
            }
            // Runs after success, failure and caught exceptions alike, so the busy flag is always
            // released.
            IsBusy = false;
        }
        public ViPhamDetail ChitietVP { get => _chitietVP; set => SetProperty(ref _chitietVP, value); }
        public Exception ex { get; private set; }
        /// <summary>
        /// Loads the report and its message thread, makes the media paths absolute, fills the
        /// contact fields and styles each message for display.
        /// </summary>
        private async void GetChiTietVP(string viphamID, string tinhtrangid)
        {
            try
            {
                // Status "3" sets IsQuyetDinh and "5" sets XuLyTaiCho. Neither flag is ever set
                // back to false here, so both stay false for any other status.
                if (tinhtrangid == "3")
                {
                    IsQuyetDinh = true;
                }
                else if (tinhtrangid == "5")
                {
                    XuLyTaiCho = true;
                }
                var result = await _connectAPI.ChiTiet_PhanAnh(viphamID);
                if (result != null)
                {
                    if (result.Vipham != null)
                    {
                        // Turns each non-empty relative path into a full URL once, here. For
                        // example, "files/x.jpg" becomes Url_Web+"files/x.jpg". XemMediaCommand
                        // then uses these values as they are.
                        if (!string.IsNullOrEmpty(result.Vipham.URL1))
                        {
                            result.Vipham.URL1 = _connectAPI.Url_Web + result.Vipham.URL1;
                        }
                        if (!string.IsNullOrEmpty(result.Vipham.URL2))
                        {
                            result.Vipham.URL2 = _connectAPI.Url_Web + result.Vipham.URL2;
                        }
                        if (!string.IsNullOrEmpty(result.Vipham.URL3))
                        {
                            result.Vipham.URL3 = _connectAPI.Url_Web + result.Vipham.URL3;
                        }
                    }
                    ChitietVP = result.Vipham;
                    PhanAnhVP = result.Phananh;
                    // Prefills the sender name and contact details from the first message. An
                    // empty or null Phananh makes this throw; the catch block then clears the
                    // shimmer and logs the error.
                    TenNguoiPhanAnh = PhanAnhVP[0]?.TenNguoiPhanAnh;
                    ThongTinLienLac = PhanAnhVP[0]?.ThongTinLienLac;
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
                                item.ColorTextTime = (Color)Application.Current.Resources["ColorGreyText"];
                            }
                            else
                            {
                                item.Margin = "left";
                                item.GridColunm = 1;
                                item.Side = "End";
                                item.Color = (Color)Application.Current.Resources["ColorBlue"];
                                item.ColorText = Color.White;
                                item.ColorTextTime = item.ColorText;
                            }
                        }
                    }
                }
                // Runs even when the server returned null, so the page leaves the loading state
                // and shows empty content.
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                IsLoadShimmer = false;
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                Debugger.Break();
            }
        }
        public override void Destroy()
        {
            base.Destroy();
            // Removes this instance's MessagingCenter registration for "TepTinPA" when the page is
            // torn down, so it does not outlive the page.
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinPA");
        }
    }
}

/*
 * Loads one violation report and its reply thread, then lets the user post a reply, follow or
 * unfollow the report, and open its attached images or files. OnNavigatedTo stores the "ViPhamID"
 * parameter and starts GetChiTietVP, which turns image paths into full URLs and fills ChitietVP
 * and PhanAnhVP. GuiPhanAnhViPham reads viphamid, ChitietVP and the name and contact taken from
 * the first message, so it works only after that load has filled them. Both the load and the send
 * style each message as a left bubble or a right bubble, depending on whether it has a responder.
 * IsBusy stops repeated taps on the navigation, follow and media commands.
 */
using Acr.UserDialogs;
using JalleVia.Commons;
using JalleVia.Models;
using JalleVia.Models.BanDo;
using JalleVia.Models.GhiNhanSuCo;
using JalleVia.Models.GuiSoKien;
using JalleVia.Models.NguoiDungDiBao;
using JalleVia.Models.VPTT;
using JalleVia.Services.Realm.NguoiDungDi_Bao;
using Microsoft.AppCenter.Crashes;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using static JalleVia.Commons.Global;

namespace JalleVia.ViewModels.ThongKe.PhanAnh
{
    public class PhanAnh_ChiTietViewModel : ViewModelBase
    {
        /// <summary>
        /// The message thread shown as a chat list. It is replaced as a whole on load and again
        /// after each successful send.
        /// </summary>
        private ObservableCollection<JalleVia.Models.VPTT.PhananhViPham> _phananhVP;
        private string viphamid, tinhtrang;
        private ObservableCollection<PhanAnhTraVe> _sauGuiPhanAnh;
        private bool _xuLyTaiCho;
        private bool _isQuyetDinh;
        private string _noiDungPhanAnh;
        private string _tenNguoiPhanAnh;
        private string thongTinLienLac;
        private bool _isPAHS;

        public ObservableCollection<JalleVia.Models.VPTT.PhananhViPham> PhanAnhVP { get { return _phananhVP; } set { SetProperty(ref _phananhVP, value); } }
        public ObservableCollection<PhanAnhTraVe> SauGuiPhanAnh { get { return _sauGuiPhanAnh; } set { SetProperty(ref _sauGuiPhanAnh, value); } }
        public bool XuLyTaiCho
        {
            get => _xuLyTaiCho; set
            {
                SetProperty(ref _xuLyTaiCho, value);
            }
        }
        public bool IsQuyetDinh
        {
            get => _isQuyetDinh; set
            {
                SetProperty(ref _isQuyetDinh, value);
            }
        }
        public string NoiDungPhanAnh
        {
            get => _noiDungPhanAnh;
            set
            {
                SetProperty(ref _noiDungPhanAnh, value);
            }
        }
        public string TenNguoiPhanAnh
        {
            get => _tenNguoiPhanAnh;
            set
            {
                SetProperty(ref _tenNguoiPhanAnh, value);
            }
        }
        public string ThongTinLienLac
        {
            get => thongTinLienLac;
            set
            {
                SetProperty(ref thongTinLienLac, value);
            }
        }
        public bool IsPAHS
        {
            get => _isPAHS;
            set
            {
                SetProperty(ref _isPAHS, value);
            }
        }
        /// <summary>
        /// Each read of this property builds a new Command. GuiPhanAnhViPham is async void, so its
        /// errors are handled inside it and nothing here awaits it.
        /// </summary>
        public Command GuiPhanAnhCommand => new Command(() => {
            GuiPhanAnhViPham();
        });
        public Command GoBackRoot => new Command(async () =>
        {
            // A second tap while navigation is running returns at once.
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.GoBackToRootAsync();
            IsBusy = false;
        });
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The ID is kept for later sends and also used to load the detail. Without this key
            // nothing loads, and the shimmer that the constructor turned on stays visible.
            if (parameters.ContainsKey("ViPhamID")) { viphamid = parameters["ViPhamID"].ToString(); GetChiTietVP(parameters["ViPhamID"].ToString()); }
        }
        private async void GuiPhanAnhViPham()
        {
            try
            {
                // Sends the report ID, current user name, reply text, the literal "2", the ward ID
                // from the loaded detail, and the name and contact filled in from the first
                // message of the thread.
                var dataResult = await _connectAPI.PhanAnhIns(viphamid, _appSetting.UserName, NoiDungPhanAnh, "2", ChitietVP.PhuongID.ToString(), TenNguoiPhanAnh, ThongTinLienLac);
                if (dataResult != null)
                {
                    // ToList never returns null, so the pattern matches whenever PhanAnhToken is
                    // not null, and Count checks the unfiltered list. Example: two entries with
                    // empty tokens give Count 2 and an empty listToken, and the push call still
                    // runs with that empty list.
                    if (dataResult?.PhanAnhToken?.Where(x => !string.IsNullOrEmpty(x.Token))?.Select(x => x.Token)?.ToList() is List<string> listToken && dataResult?.PhanAnhToken?.Count > 0)
                    {
                        // The notification carries the report ID of the first token entry.
                        await _connectAPI.PushNotifiAsync(listToken, "Có phản hồi", "Có phản hồi về phản ánh", dataResult?.PhanAnhToken[0]?.ViPhamID.ToString(), "PASXL");
                    }
                    // Clearing the text empties the input box, but only after the server has
                    // accepted the reply.
                    NoiDungPhanAnh = null;
                    // The server returns the whole thread, new reply included, so it replaces the
                    // list instead of being appended.
                    PhanAnhVP = new ObservableCollection<PhananhViPham>(dataResult?.PhanAnhList);
                    // Same styling as GetChiTietVP. A null NguoiPhanHoi marks a message from the
                    // reporter: column 0, start side, gray bubble. Any other message goes to
                    // column 1, end side, blue bubble with white text and time.
                    foreach (var itemPA in PhanAnhVP)
                    {
                        if (itemPA != null)
                        {
                            if (itemPA.NguoiPhanHoi == null)
                            {
                                itemPA.GridColunm = 0;
                                itemPA.Margin = "right";
                                itemPA.Side = "Start";
                                itemPA.Color = (Color)App.Current.Resources["BackgroundGrayLight"];
                                itemPA.ColorText = (Color)App.Current.Resources["ColorBlack"];
                                itemPA.ColorTextTime = (Color)App.Current.Resources["ColorGreyText"];
                            }
                            else
                            {
                                itemPA.Margin = "left";
                                itemPA.GridColunm = 1;
                                itemPA.Side = "End";
                                itemPA.Color = (Color)App.Current.Resources["ColorBlue"];
                                itemPA.ColorText = Color.White;
                                itemPA.ColorTextTime = itemPA.ColorText;
                            }
                        }
                    }
                    _common.Toast("Đã gửi phản ánh", 2000, 3);
                }
                else
                {
                    // A null result keeps the current thread and the typed text, so the user can
                    // retry.
                    _common.Toast("Chưa gửi được vui lòng thử lại sau", 2000, 3);
                }
            }
            catch (Exception ex)
            {
                // Errors are only tracked; no toast is shown, and the typed text stays.
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }

        #region Quan tâm
        private bool _isQuanTam;
        public bool IsQuanTam
        {
            get => _isQuanTam; set
            {
                SetProperty(ref _isQuanTam, value);
            }
        }
        /// <summary>
        /// Toggles follow state on the server for the loaded report, the current user and their
        /// unit.
        /// </summary>
        public Command QuanTamCommnand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Errors are tracked and IsBusy is always reset so the follow button keeps responding.
            try
            {
                var data = await _connectAPI.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), _appSetting.UserID.ToString(), _appSetting.DonViID.ToString());
                if (data != null)
                {
                    // Broadcasts the report ID under "_itemViPham" so that subscribers holding the
                    // same report can refresh it.
                    MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                    // Example: an empty returned list makes FirstOrDefault null, so the ?? keeps
                    // the current IsQuanTam value.
                    IsQuanTam = data.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        });
        #endregion
        #region Hình ảnh
        /// <summary>
        /// The tapped item is read dynamically for "Vitri" (start position) and "Url". The image
        /// list is rebuilt from the three detail URLs, skipping empty ones. Example: URL1 empty
        /// with URL2 and URL3 set gives two entries, and position 0 shows URL2.
        /// </summary>
        public Command XemMediaCommand => new Command<object>(async (url) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;

                var parameters = new NavigationParameters();
                var PostionTemp = (int?)_common.GetValObjDy(url, "Vitri");
                var tempUrl = (string)_common.GetValObjDy(url, "Url");

                List<string> imgList = new List<string>();

                if (!string.IsNullOrEmpty(ChitietVP?.URL1)) imgList.Add(ChitietVP?.URL1);
                if (!string.IsNullOrEmpty(ChitietVP?.URL2)) imgList.Add(ChitietVP?.URL2);
                if (!string.IsNullOrEmpty(ChitietVP?.URL3)) imgList.Add(ChitietVP?.URL3);

                parameters.Add("ImgURL", imgList);
                parameters.Add("Loai", "Link");
                parameters.Add("Pos", PostionTemp);
                await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), parameters);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // IsBusy is reset here as well, so the command stays usable after a failure.
                IsBusy = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        });

        public Command XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            var parameters = new NavigationParameters();
            List<string> imgList = new List<string>();
            if (!string.IsNullOrEmpty(tep))
                foreach (var item in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(item))
                        imgList.Add(_connectAPI.Url_Web + item);
                }
            parameters.Add("ImgURL", imgList);
            parameters.Add("Loai", "Link");
            parameters.Add("Pos", 0);
            await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), parameters);
            IsBusy = false;
        });
        #endregion
        
        public PhanAnh_ChiTietViewModel(INavigationService navigationService, Commons.ICommon common, Commons.Settings.IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            // The shimmer placeholder stays on until GetChiTietVP finishes, whether it succeeds or
            // fails.
            IsLoadShimmer = true;
        }
        private ViPhamDetail _chitietVP;
        /// <summary>
        /// Null until the load completes. The send, follow and media commands all read from it.
        /// </summary>
        public ViPhamDetail ChitietVP { get { return _chitietVP; } set { SetProperty(ref _chitietVP, value); } }
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                var data = await _connectAPI.ChiTiet_PhanAnh(viphamID);
                if (data != null)
                {
                    if (data.Vipham != null)
                    {
                        // Each stored path gets the base URL in front once, here, so bindings and
                        // XemMediaCommand receive full URLs.
                        if (!string.IsNullOrEmpty(data.Vipham.URL1))
                        {
                            data.Vipham.URL1 = _connectAPI.Url_Web + data.Vipham.URL1;
                        }
                        if (!string.IsNullOrEmpty(data.Vipham.URL2))
                        {
                            data.Vipham.URL2 = _connectAPI.Url_Web + data.Vipham.URL2;
                        }
                        if (!string.IsNullOrEmpty(data.Vipham.URL3))
                        {
                            data.Vipham.URL3 = _connectAPI.Url_Web + data.Vipham.URL3;
                        }
                    }
                    // Assigned even when Vipham is null; only the URL prefixing is skipped in that
                    // case.
                    ChitietVP = data.Vipham;
                    PhanAnhVP = data.Phananh;
                    // The name and contact of the first message are reused as sender details on
                    // every reply sent from this page.
                    TenNguoiPhanAnh = PhanAnhVP[0].TenNguoiPhanAnh;
                    ThongTinLienLac = PhanAnhVP[0].ThongTinLienLac;
                    foreach (var item in PhanAnhVP)
                    {
                        if (item != null)
                        {
                            if (item.NguoiPhanHoi == null)
                            {
                                item.GridColunm = 0;
                                item.Margin = "right";
                                item.Side = "Start";
                                item.Color = (Color)App.Current.Resources["BackgroundGrayLight"];
                                item.ColorText = (Color)App.Current.Resources["ColorBlack"];
                                item.ColorTextTime = (Color)App.Current.Resources["ColorGreyText"];
                            }
                            else
                            {
                                item.Margin = "left";
                                item.GridColunm = 1;
                                item.Side = "End";
                                item.Color = (Color)App.Current.Resources["ColorBlue"];
                                item.ColorText = Color.White;
                                item.ColorTextTime = item.ColorText;
                            }
                        }
                    }
                }
                // Reached after any call that does not throw, including one that returns null
                // data.
                IsLoadShimmer = false;
            }
            catch (Exception ex)
            {
                IsLoadShimmer = false;
                Crashes.TrackError(ex);
                Debugger.Break();
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes this instance's "TepTinPA" subscription, with a string sender and string
            // arguments.
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinPA");
        }
    }
}

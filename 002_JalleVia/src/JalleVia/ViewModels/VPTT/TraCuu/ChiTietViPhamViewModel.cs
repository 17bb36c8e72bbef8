/*
 * Shows one violation record and sends the user on to follow-up actions for it. On navigation,
 * OnNavigationAsync starts a load that is not awaited: it fetches the record, puts the web base
 * address in front of its three attachment paths and publishes the result through ChitietVP. Flags
 * taken from the parameters and from the record drive what the view shows. The commands read
 * ChitietVP, and most of them share the IsBusy guard. After a change, other screens are told
 * through MessagingCenter messages that carry the record ID.
 */
using JalleVia.HttpConnect;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.MenuLeft;
using JalleVia.ViewModels.VPTT.QuyetDinh;
using JalleVia.ViewModels.VPTT.XuLy;
using JalleVia.Views.VPTT.XuLy;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.TraCuu
{
    public class ChiTietViPhamViewModel : ViewModelBase
    {
        /// <summary>
        /// IsQuyetDinh and IsBienBan are only ever set to true, from the "fromPage" parameter, and
        /// nothing here sets them back to false.
        /// </summary>
        private bool _isQuyetDinh;
        public bool IsQuyetDinh { get => _isQuyetDinh; set => SetProperty(ref _isQuyetDinh, value); }
        private bool _isBienBan;
        public bool IsBienBan { get => _isBienBan; set => SetProperty(ref _isBienBan, value); }
        /// <summary>
        /// IsQuanTam starts from the loaded record and is then replaced by the result of the follow
        /// command.
        /// </summary>
        private bool _isQuanTam;
        public bool IsQuanTam { get => _isQuanTam; set => SetProperty(ref _isQuanTam, value); }

        /// <summary>
        /// Copied from the navigation parameter and not read anywhere in this class, so only the
        /// bound view uses it.
        /// </summary>
        private bool _isXuLyLai;
        public bool IsXuLyLai { get => _isXuLyLai; set => SetProperty(ref _isXuLyLai, value); }

        private ViPhamDetail _chitietVP;
        private bool _isHanhViKhac;

        /// <summary>
        /// Each get returns a new Command that sends the record ID, user ID and unit ID to the
        /// follow endpoint.
        /// </summary>
        public ICommand QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    // Does nothing while another guarded command is running or before the record
                    // has loaded, because the ID comes from ChitietVP.
                    if (this.IsBusy || this.ChitietVP == null)
                        return;
                    IsBusy = true;

                    ObservableCollection<QuanTamTraVe> quantam = await App._connectAPI.ViPhamQuanTam(this.ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());

                    if (quantam != null)
                    {
                        // Sent whenever the call returns a collection, even an empty one, so
                        // screens listening on "_itemViPham" can refresh that record.
                        MessagingCenter.Send<string>(this.ChitietVP.ViPhamID.ToString(), "_itemViPham");
                        // An empty result keeps the current value; for example, true stays true
                        // when no item comes back.
                        this.IsQuanTam = quantam.FirstOrDefault()?.IsQuanTam ?? this.IsQuanTam;
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (this.IsBusy)
                        return;
                    IsBusy = true;


                    // Passes the three view-model types as one list, with the master-detail first
                    // and the dashboard last.
                    await NavigationService.NavigateToAsync(new List<Type>
                    {
                        typeof(MasterDetailPageViewModel),
                        typeof(MainTabbedPageViewModel),
                        typeof(JalleVia.ViewModels.Dashboard.Dashboard_MainViewModel)
                    });


                    IsBusy = false;
                });
            }
        }

        public ICommand XemMediaCommand
        {
            get
            {
                return new Xamarin.Forms.Command<object>(async (url) => //url
                {
                    try
                    {
                        if (this.IsBusy)
                            return;
                        IsBusy = true;


                        var navParams = new NavigationParameters();
                        // The parameter is read dynamically; "Vitri" becomes the viewer's start
                        // position and may be null.
                        int? pos = (int?)App._common.GetValObjDy(url, "Vitri");
                        string link = (string)App._common.GetValObjDy(url, "Url");
                        // Only non-empty URLs are added, in slot order. If URL1 is empty and URL2
                        // and URL3 are set, the list has two entries, so position 0 refers to
                        // URL2.
                        var obj = new List<string>();
                        if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                        {
                            obj.Add(ChitietVP?.URL1);
                        }
                        if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                        {
                            obj.Add(ChitietVP?.URL2);
                        }
                        if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                        {
                            obj.Add(ChitietVP?.URL3);
                        }
                        navParams.Add("ImgURL", obj);
                        navParams.Add("Loai", "Link");
                        navParams.Add("Pos", pos);
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navParams);

                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // Resetting IsBusy here keeps a failed viewer launch from blocking the
                        // other guarded commands.
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (this.IsBusy)
                        return;
                    IsBusy = true;

                    var navParams = new NavigationParameters();

                    var obj = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // The argument is a list of relative paths joined by '@'. For example,
                        // "a.jpg@@b.pdf" splits into "a.jpg", "" and "b.pdf". The empty piece is
                        // skipped, which leaves two URLs, each prefixed with Url_Web. A null or
                        // empty argument opens the viewer with an empty list.
                        var lst = tep.Split('@');
                        foreach (var item in lst)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                obj.Add(App._connectAPI.Url_Web + item);
                            }
                        }
                    }
                    navParams.Add("ImgURL", obj);
                    navParams.Add("Loai", "Link");
                    // This viewer always opens at the first file.
                    navParams.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), navParams);

                    IsBusy = false;
                });
            }
        }

        public ChiTietViPhamViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // GetChiTietVP is async void and is not awaited, so the flags below are set and
                // this method returns before the record arrives.
                if (parameters.ContainsKey("ViPhamID"))
                {
                    GetChiTietVP(parameters["ViPhamID"].ToString());
                }
                if (parameters.ContainsKey("IsXuLyLai"))
                {
                    // A value that is not a bool throws here. The catch below then skips every
                    // later key but still reaches the base call.
                    IsXuLyLai = (bool)parameters["IsXuLyLai"];
                }
                if (parameters.ContainsKey("IsHanhViKhac"))
                {
                    IsHanhViKhac = (bool)parameters["IsHanhViKhac"];
                }
                if (parameters.ContainsKey("fromPage"))
                {
                    // Only "BB" and "QD" are recognized. Any other value leaves both flags
                    // unchanged.
                    if (parameters["fromPage"].ToString() == "BB")
                    {
                        this.IsBienBan = true;
                    }
                    else if (parameters["fromPage"].ToString() == "QD")
                    {
                        this.IsQuyetDinh = true;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Forwarded to the transfer screen by codes "4" and "8" of GoXuLyCommnand.
        /// </summary>
        public bool IsHanhViKhac { get => _isHanhViKhac; set => SetProperty(ref _isHanhViKhac, value); }
        /// <summary>
        /// The commands that read this property allow for null, because it stays null until the
        /// load finishes or when the result list is empty.
        /// </summary>
        public ViPhamDetail ChitietVP { get => _chitietVP; set => SetProperty(ref _chitietVP, value); }

        /// <summary>
        /// Because this method is async void, its exceptions are caught here and only written to
        /// the console, and ChitietVP then keeps its earlier value.
        /// </summary>
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                // When the API returns null, ChitietVP becomes this empty record. When it returns
                // an empty list, FirstOrDefault gives null and ChitietVP becomes null.
                var datas = new ViPhamDetail();
                  var   dataCT = await App._connectAPI.ChiTietViPham(viphamID, App._appSetting.UserName);
                    if (dataCT != null)
                    {
                        datas = dataCT.FirstOrDefault();
                    if (datas != null)
                    {
                        if (datas != null && !string.IsNullOrEmpty(datas.URL1))
                        {
                            // Full URLs are built here so that XemMediaCommand can pass them
                            // straight to the viewer. Empty paths stay empty and the viewer skips
                            // them.
                            datas.URL1 = App._connectAPI.Url_Web + datas.URL1;
                        }
                        if (!string.IsNullOrEmpty(datas.URL2))
                        {
                            datas.URL2 = App._connectAPI.Url_Web + datas.URL2;
                        }
                        if (!string.IsNullOrEmpty(datas.URL3))
                        {
                            datas.URL3 = App._connectAPI.Url_Web + datas.URL3;
                        }
                        // Sets the initial follow state before ChitietVP is published.
                        IsQuanTam = datas.QuanTam;
                    }
                    }

                ChitietVP = datas;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        /// <summary>
        /// Dispatches on a string code from "1" to "9". The tests are separate ifs, but the values
        /// exclude each other, so at most one branch runs, and any other code does nothing.
        /// </summary>
        public Command GoXuLyCommnand
        {
            get
            {
                return new Command<string>(async (xlparam) =>
                {
                    // These shared parameters go to every navigating branch. The ID is null until
                    // the record has loaded.
                    var navParam = new NavigationParameters
                    {
                        { "ViPhamID", this.ChitietVP?.ViPhamID?.ToString() },
                        { "IsChiTiet", true }
                    };

                    // Lap bien ban
                    if (xlparam == "1")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapBienBanViewModel), navParam);
                    }
                    //Xu ly tai cho
                    if (xlparam == "2")
                    {
                        await NavigationService.NavigateToAsync(typeof(XuLyTaiChoViewModel), navParam);
                    }
                    //Bien ban phan hoi
                    if (xlparam == "3")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapBienBanPhanHoiViewModel), navParam);
                    }
                    //Chuyen
                    if (xlparam == "4")
                    {
                        // Codes "4" and "8" open the same transfer screen and differ only in the
                        // ChuyenVP value, "false" here and "true" under code "8".
                        navParam.Add("ChuyenVP", "false");
                        navParam.Add("ViPhamID", this.ChitietVP?.ViPhamID?.ToString());
                        navParam.Add("IsHanhViKhac", this.IsHanhViKhac);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), navParam);
                    }

                    //Tin rac
                    if (xlparam == "5")
                    {
                        // Cancelling returns null and empty text counts as a refusal, so only
                        // non-empty text is sent, and it is sent as the spam note.
                        var result = await Application.Current.MainPage.DisplayPromptAsync("Thông báo", $"Bạn có muốn đưa tin này vào mục Tin Rác ? ", "có", "Không", placeholder: "Nội dung...");
                        if (!string.IsNullOrEmpty(result))
                        {
                            App._common.ShowLoading("Đang xử lý");
                            var r = await App._connectAPI.SendTinRac(this.ChitietVP?.ViPhamID?.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.UserName, App._appSetting.FullName, result , false);
                            App._common.HideLoading();
                            // On success the screen goes back after notifying the list through
                            // "_itemBienBan".
                            if (r)
                            {
                                //refresh list bien ban 
                                MessagingCenter.Send<string>(this.ChitietVP?.ViPhamID?.ToString(), "_itemBienBan");
                                await NavigationService.NavigateBackAsync();
                            }
                        }
                    }
                    // Code "6" opens the decision screen with only the shared parameters.
                    if (xlparam == "6")
                    {
                        await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), navParam);
                    }
                    //Xóa
                    if (xlparam == "7")
                    {
                        // The record is deleted only after the user confirms.
                        bool answer = await Application.Current.MainPage.DisplayAlert("Thông Báo", "Bạn có muốn xóa tin này không ?", "Có", "Không");
                        if (answer)
                        {
                            App._common.ShowLoading("Đang xử lý");
                            var xoa = await App._connectAPI.XoaViPham(this.ChitietVP?.ViPhamID.ToString());
                            App._common.HideLoading();
                            // The returned count is treated as success only when it is above zero.
                            // On failure the screen stays open and no refresh message is sent.
                            if (xoa > 0)
                            {
                                MessagingCenter.Send<string>(this.ChitietVP?.ViPhamID.ToString(), "_itemBienBan");
                                await NavigationService.NavigateBackAsync();
                            }
                        }
                    }
                    //Chuyển PTT
                    if (xlparam == "8")
                    {
                        navParam.Add("ChuyenVP", "true");
                        navParam.Add("ViPhamID", this.ChitietVP?.ViPhamID?.ToString());
                        navParam.Add("IsHanhViKhac", this.IsHanhViKhac);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanChuyenViewModel), navParam);
                    }
                    //Sua
                    if (xlparam == "9")
                    {
                        // Passes the loaded record object itself to the edit screen, along with
                        // ParamIsChiTiet.
                        navParam.Add("ParamModelViPham", this.ChitietVP);
                        navParam.Add("ParamIsChiTiet", true);
                        await NavigationService.NavigateToAsync(typeof(CapNhatViPhamViewModel), navParam);
                    }
                });
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removes this instance as a receiver of "TepTinCT" string messages when the page is
            // destroyed.
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinCT");
        }
    }
}

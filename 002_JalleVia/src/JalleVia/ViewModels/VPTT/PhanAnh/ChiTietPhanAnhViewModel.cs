/*
 * Loads one violation case with its thread of feedback messages, and lets the user post a reply,
 * toggle interest in the case and open attached media. Navigation passes the violation and status
 * IDs, which OnNavigationAsync stores before starting GetChiTietVP to fill ChitietVP, PhanAnhVP
 * and the reporter's name and contact. GuiPhanAnhCommand checks the reply text, then
 * GuiPhanAnhViPham posts it with the stored ID and replaces the thread with the server's list. The
 * interest, media and home commands share IsBusy, so a second tap while one runs returns at once.
 * The media command reads the URLs that GetChiTietVP has already made absolute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalleVia.Commons;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.MenuLeft;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.PhanAnh
{
    public class ChiTietPhanAnhViewModel : ViewModelBase
    {
        /// <summary>
        /// Violation ID taken from navigation; GuiPhanAnhViPham sends it with every reply.
        /// </summary>
        private string viphamid;
        private string tinhtrang;
        /// <summary>
        /// Used only for the empty-text toast; the other toasts go through App._common.
        /// </summary>
        private Common common;
        /// <summary>
        /// Replaced as a whole after the load and after each reply, so the per-item layout is
        /// applied again each time.
        /// </summary>
        private ObservableCollection<PhananhViPham> _phananhVP;
        public ObservableCollection<PhananhViPham> PhanAnhVP
        {
            get { return _phananhVP; }
            set { SetProperty(ref _phananhVP, value); }
        }

        private ObservableCollection<PhanAnhTraVe> _sauGuiPhanAnh;
        public ObservableCollection<PhanAnhTraVe> SauGuiPhanAnh
        {
            get { return _sauGuiPhanAnh; }
            set { SetProperty(ref _sauGuiPhanAnh, value); }
        }

        /// <summary>
        /// GetChiTietVP sets this to true only when the status ID is "5", and sets IsQuyetDinh only
        /// for "3".
        /// </summary>
        private bool _xuLyTaiCho;
        public bool XuLyTaiCho
        {
            get { return _xuLyTaiCho; }
            set { SetProperty(ref _xuLyTaiCho, value); }
        }

        private bool _isQuyetDinh;
        public bool IsQuyetDinh
        {
            get { return _isQuyetDinh; }
            set { SetProperty(ref _isQuyetDinh, value); }
        }

        private string _noiDungPhanAnh;
        public string NoiDungPhanAnh
        {
            get { return _noiDungPhanAnh; }
            set { SetProperty(ref _noiDungPhanAnh, value); }
        }

        private string _tenNguoiPhanAnh;
        public string TenNguoiPhanAnh
        {
            get { return _tenNguoiPhanAnh; }
            set { SetProperty(ref _tenNguoiPhanAnh, value); }
        }
        private string thongTinLienLac;
        public string ThongTinLienLac
        {
            get { return thongTinLienLac; }
            set { SetProperty(ref thongTinLienLac, value); }
        }

        private bool _traLoiPhanAnh;
        public bool TraLoiPhanAnh
        {
            get { return _traLoiPhanAnh; }
            set { SetProperty(ref _traLoiPhanAnh, value); }
        }

        /// <summary>
        /// Each read of the property builds a new Command that flips TraLoiPhanAnh.
        /// </summary>
        public Command HienPhanAnh => new Command(() => TraLoiPhanAnh = !TraLoiPhanAnh);

        /// <summary>
        /// Null or empty text shows a 3000 ms toast instead of sending; whitespace-only text passes
        /// the check. GuiPhanAnhViPham is async void, so the command returns before the post
        /// finishes.
        /// </summary>
        public Command GuiPhanAnhCommand => new Command(() =>
        {
            if (!string.IsNullOrEmpty(NoiDungPhanAnh))
                GuiPhanAnhViPham();
            else
                common.Toast("Vui lòng nhập nội dung.", 3000, 3, "", "");

        });

        public ChiTietPhanAnhViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            common = new Common();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Callers that pass ViPhamID must also pass TinhTrangID, which is read by indexer
            // without its own check.
            if (parameters.ContainsKey("ViPhamID"))
            {
                viphamid = parameters["ViPhamID"].ToString();
                tinhtrang = parameters["TinhTrangID"].ToString();
                // Not awaited, so navigation completes before the detail arrives and the
                // properties fill in later through bindings.
                GetChiTietVP(parameters["ViPhamID"].ToString(), parameters["TinhTrangID"].ToString());
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region quan tâm

        private bool _isQuanTam;
        public bool IsQuanTam
        {
            get => _isQuanTam;
            set { SetProperty(ref _isQuanTam, value); }
        }

        public ICommand QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    // Without a loaded case there is no ID to send, so the tap is ignored.
                    if (IsBusy || ChitietVP == null) return;
                    IsBusy = true;
                    ObservableCollection<QuanTamTraVe> quantams = await App._connectAPI.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    if (quantams != null)
                    {
                        // Sends the violation ID string as the sender under "_itemViPham", so
                        // subscribers can refresh that item.
                        MessagingCenter.Send(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                        // An empty result list gives null from FirstOrDefault, and the current
                        // value is kept.
                        IsQuanTam = quantams.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion

        public ICommand XemMediaCommand
        {
            get
            {
                // The argument is read by member name through GetValObjDy: "Vitri" gives the start
                // position and "Url" the image address.
                return new Command<object>(async (url) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;

                        IsBusy = true;
                        var paraChuyentt = new NavigationParameters();
                        int? pos = (int?)App._common.GetValObjDy(url, "Vitri");
                        string imgURL = (string)App._common.GetValObjDy(url, "Url");
                        // Built from URL1 to URL3, skipping empty ones, so positions shift: with
                        // URL1 and URL3 set and URL2 empty the list has two entries and URL3 sits
                        // at index 1.
                        List<string> listUrl = new List<string>();
                        if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                        {
                            listUrl.Add(ChitietVP?.URL1);
                        }
                        if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                        {
                            listUrl.Add(ChitietVP?.URL2);
                        }
                        if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                        {
                            listUrl.Add(ChitietVP?.URL3);
                        }
                        paraChuyentt.Add("ImgURL", listUrl);
                        paraChuyentt.Add("Loai", "Link");
                        paraChuyentt.Add("Pos", pos);
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), paraChuyentt);

                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        Debugger.Break();
                    }

                });
            }
        }

        public ICommand XemTapTin
        {
            get
            {
                // The argument holds relative paths joined by '@'. "a.pdf@@b.jpg" gives two URLs,
                // each prefixed with Url_Web, and the empty middle piece is dropped. A null or
                // empty argument still opens the viewer with an empty list at position 0.
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var paraChuyentt = new NavigationParameters();
                    List<string> listUrl = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (var i in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(i))
                            {
                                listUrl.Add(App._connectAPI.Url_Web + i);
                            }
                        }
                    }
                    paraChuyentt.Add("ImgURL", listUrl);
                    paraChuyentt.Add("Loai", "Link");
                    paraChuyentt.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), paraChuyentt);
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
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    // ve trang chủ
                    await NavigationService.NavigateToAsync(new List<Type>() { typeof(MasterDetailPageViewModel), typeof(MainTabbedPageViewModel), typeof(Dashboard.Dashboard_MainViewModel) });
                    IsBusy = false;

                });
            }
        }

        /// <summary>
        /// Sends the reply with the name and contact that GetChiTietVP took from the last thread
        /// item, unless the user edited them. Async void, so callers cannot await it and errors
        /// never reach them.
        /// </summary>
        async void GuiPhanAnhViPham()
        {
            try
            {
                var kq = await App._connectAPI.PhanAnhIns(viphamid, TenNguoiPhanAnh, ThongTinLienLac, App._appSetting.UserName, NoiDungPhanAnh, "2");

                if (kq != null)
                {
                    // Clearing the text on success empties the input, so the same reply is not
                    // sent twice by accident.
                    NoiDungPhanAnh = null;
                    // The server returns the full updated thread, which replaces the local list
                    // instead of appending to it.
                    PhanAnhVP = new ObservableCollection<PhananhViPham>(kq?.PhanAnhList);

                    List<string> listToken = new List<string>();
                    // Every returned token is collected so each colleague gets the push; the case
                    // ID sent with it is read from the first token entry, so the push is skipped
                    // when the token list is empty.
                    listToken.AddRange(kq?.PhanAnhToken.Select(x => x.Token));
                    if (listToken.Count > 0)
                        await App._connectAPI.PushNotifiAsync(listToken, "Có phản ánh", "Phản ánh sau xử lý", kq?.PhanAnhToken?[0].ViPhamID.ToString(), "PASXL");

                    // Must match the styling loop in GetChiTietVP. Items without NguoiPhanHoi go
                    // in column 0 at Start with the gray, black and grey resources; the others go
                    // in column 1 at End with a blue background and white text and time.
                    foreach (var i in PhanAnhVP)
                    {
                        if (i != null)
                        {
                            if (i.NguoiPhanHoi == null)
                            {

                                i.GridColunm = 0;
                                i.Margin = "right";
                                i.Side = "Start";
                                i.Color = (Color)Application.Current.Resources["BackgroundGrayLight"];
                                i.ColorText = (Color)Application.Current.Resources["ColorBlack"];
                                i.ColorTextTime = (Color)Application.Current.Resources["ColorGrey"];
                            }
                            else
                            {
                                i.Margin = "left";
                                i.GridColunm = 1;
                                i.Side = "End";
                                i.Color = (Color)Application.Current.Resources["ColorBlueDetail"];
                                i.ColorText = Color.White;
                                i.ColorTextTime = i.ColorText;
                            }
                        }
                    }
                    App._common.Toast("Đã gửi phản ánh", 2000, 3, "", "");
                    return;
                }
                // A null result means the post failed; the input text is kept so the user can
                // retry.
                App._common.Toast("Chưa gửi được vui lòng thử lại sau", 2000, 3, "style", "background");
            }
            catch (Exception e)
            {
                // Exceptions are only written to the console, so no toast is shown in that case.
                Console.WriteLine(e);
            }
        }

        private ViPhamDetail _chitietVP;
        public ViPhamDetail ChitietVP
        {
            get => _chitietVP;
            set { SetProperty(ref _chitietVP, value); }
        }

        async void GetChiTietVP(string viphamID, string tinhtrangid)
        {
            try
            {
                // Status "3" and "5" each turn on one flag; any other status leaves both as they
                // were.
                if (tinhtrangid == "3")
                    IsQuyetDinh = true;
                else if (tinhtrangid == "5")
                    XuLyTaiCho = true;


                var vpVien = new ViPhamDetail();
                var kq = await App._connectAPI.ChiTietPhanAnh(viphamID);
                if (kq != null)
                {
                    vpVien = kq.Vipham;
                    PhanAnhVP = kq.Phananh;

                    // load hinh anh
                    if (!string.IsNullOrEmpty(vpVien.URL1))
                    {
                        // Relative media paths are made absolute by prefixing Url_Web; empty ones
                        // stay empty so the media command skips them.
                        vpVien.URL1 = App._connectAPI.Url_Web + vpVien.URL1;
                    }

                    if (!string.IsNullOrEmpty(vpVien.URL2))
                    {
                        vpVien.URL2 = App._connectAPI.Url_Web + vpVien.URL2;
                    }

                    if (!string.IsNullOrEmpty(vpVien.URL3))
                    {
                        vpVien.URL3 = App._connectAPI.Url_Web + vpVien.URL3;
                    }
                    // Assigned only after the URLs are prefixed, so bindings never see relative
                    // paths.
                    ChitietVP = vpVien;
                    // Takes the name and contact from the last thread item. An empty thread makes
                    // the index -1 and throws; the catch below only logs it, so the styling loop
                    // is skipped.
                    TenNguoiPhanAnh = PhanAnhVP[PhanAnhVP.Count() - 1].TenNguoiPhanAnh;
                    ThongTinLienLac = PhanAnhVP[PhanAnhVP.Count() - 1].ThongTinLienLac;
                    // The styling loop must match the one in GuiPhanAnhViPham so a thread looks
                    // the same after a reload and after a reply.
                    foreach (var i in PhanAnhVP)
                    {
                        if (i != null)
                        {
                            if (i.NguoiPhanHoi == null)
                            {

                                i.GridColunm = 0;
                                i.Margin = "right";
                                i.Side = "Start";
                                i.Color = (Color)Application.Current.Resources["BackgroundGrayLight"];
                                i.ColorText = (Color)Application.Current.Resources["ColorBlack"];
                                i.ColorTextTime = (Color)Application.Current.Resources["ColorGrey"];
                            }
                            else
                            {
                                i.Margin = "left";
                                i.GridColunm = 1;
                                i.Side = "End";
                                i.Color = (Color)Application.Current.Resources["ColorBlueDetail"];
                                i.ColorText = Color.White;
                                i.ColorTextTime = i.ColorText;
                            }
                        }
                    }
                    return;
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// After the base teardown, removes this instance's string-sender subscription for
        /// "TepTinPA".
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string, string>(this, "TepTinPA");
        }
    }
}

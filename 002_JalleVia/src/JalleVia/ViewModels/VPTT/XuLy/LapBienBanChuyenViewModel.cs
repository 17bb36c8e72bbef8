/*
 * Lets the user pick a receiving unit, optionally a field, and enter text, then passes the
 * violation on to that unit and notifies the people who receive it. OnNavigationAsync stores the
 * violation id and flags and starts loading the unit list, plus the field list when IsHanhViKhac
 * is true. The Select commands store the user's picks. ChuyenCommnand runs Chuyen, which checks
 * the picks, calls ChuyenViPham, broadcasts a refresh message, pushes a notification to the
 * returned tokens and navigates back. IsBusy keeps a second tap from starting a second send while
 * one is running.
 */
using JalleVia.Commons;
using JalleVia.Models.Chats;
using JalleVia.Models.Main;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    public class LapBienBanChuyenViewModel : ViewModelBase
    {
        #region GetSet
        private ObservableCollection<ListDonVi> _dmPhuongs;
        public ObservableCollection<ListDonVi> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }

        private ListDonVi _phuongItem;
        public ListDonVi PhuongItem
        {
            get => _phuongItem;
            set => SetProperty(ref _phuongItem, value);
        }

        /// <summary>
        /// Starts as a new instance so Chuyen can read LinhVucID and TenLinhVuc without a null
        /// check. SelectLinhVuc ignores null, so the field never becomes null. It is a plain field,
        /// unlike PhuongItem, so a new pick does not raise a property change.
        /// </summary>
        private VP_DM_LinhVuc _linhVucItem = new VP_DM_LinhVuc();

        private List<VP_DM_LinhVuc> _VP_DM_LinhVuc;
        public List<VP_DM_LinhVuc> VP_DM_LinhVuc
        {
            get => _VP_DM_LinhVuc;
            set => SetProperty(ref _VP_DM_LinhVuc, value);
        }

        private string _noiDungChuyen;
        public string NoiDungChuyen
        {
            get => _noiDungChuyen;
            set => SetProperty(ref _noiDungChuyen, value);
        }

        /// <summary>
        /// _viphamid and _chuyenvp come from the navigation parameters and are passed to
        /// ChuyenViPham as the violation id and the ChuyenVP text.
        /// </summary>
        private string _viphamid;
        private string _chuyenvp;
        /// <summary>
        /// When true, an extra navigation step runs after a successful send.
        /// </summary>
        private bool _isChiTiet;
        private bool _isHanhViKhac;
        public bool IsHanhViKhac
        {
            get => _isHanhViKhac;
            set => SetProperty(ref _isHanhViKhac, value);
        }
        #endregion
        #region Declaration
        public LapBienBanChuyenViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// A null item is ignored, so the last pick is kept.
        /// </summary>
        public Command SelectPhuong
        {
            get => new Command<ListDonVi>((item) =>
            {
                if (item == null)
                {
                    return;
                }
                PhuongItem = item;
            });
        }

        public Command SelectLinhVuc
        {
            get => new Command<VP_DM_LinhVuc>((item) =>
            {
                if (item == null)
                {
                    return;
                }
                _linhVucItem = item;
            });
        }

        public Command ChuyenCommnand
        {
            get => new Command(() =>
            {
                Chuyen(_viphamid, _chuyenvp);
            });
        }

        /// <summary>
        /// GetPhuong is not awaited, so the unit list may arrive after navigation has finished.
        /// ChuyenVP is read without a ContainsKey check, so it must be present whenever ViPhamID
        /// is. IsHanhViKhac and IsChiTiet are optional, but when present they must hold bool values
        /// for the casts.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType = NavigationType.Forward)
        {
            GetPhuong();
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"].ToString();
                _chuyenvp = parameters["ChuyenVP"].ToString();
                if (parameters.ContainsKey("IsHanhViKhac"))
                {
                    IsHanhViKhac = (bool)parameters["IsHanhViKhac"];
                    if (IsHanhViKhac)
                        GetDMLinhVuc();
                }
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
        #region Funtions
        /// <summary>
        /// Asks for units with the argument "0". A null reply leaves DmPhuongs as it was, and any
        /// exception is only written to the console.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var ds = await App._connectAPI.GetDMPhuong_DonVi("0");
                if (ds != null)
                {
                    DmPhuongs = ds;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Replaces the field list with whatever the server returns, and the view is notified
        /// through SetProperty.
        /// </summary>
        private async void GetDMLinhVuc()
        {
            VP_DM_LinhVuc = await App._connectAPI.GetDMLinhVuc();
        }

        /// <summary>
        /// The checks run in this order: a unit is chosen, then a field is chosen when IsHanhViKhac
        /// is true (LinhVucID 0 counts as none), then text is entered. Each early return hides the
        /// overlay and clears IsBusy itself, because returning skips the IsBusy reset at the end.
        /// </summary>
        private async void Chuyen(string viphamid, string _chuyenqd)
        {
            if (IsBusy)
                return;

            IsBusy = true;
            ICommon _common = new Common();
            try
            {
                _common.ShowLoading("Đang xử lý");

                if (PhuongItem == null)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng chọn đơn vị chuyển", "Đóng");
                    _common.HideLoading();
                    IsBusy = false;
                    return;
                }
                if (IsHanhViKhac && _linhVucItem.LinhVucID == 0)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng chọn lĩnh vực", "Đóng");
                    _common.HideLoading();
                    IsBusy = false;
                    return;
                }
                // Null and empty text (typed and then cleared) are both rejected.
                if (string.IsNullOrEmpty(NoiDungChuyen))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng nhập nội dung", "Đóng");
                    _common.HideLoading();
                    IsBusy = false;
                    return;
                }

                // The field name and id are sent even when IsHanhViKhac is false, taken from
                // whatever _linhVucItem holds. A reply with at least one row counts as success. A
                // null or empty reply shows the failure alert, and the page stays open.
                var ds = await App._connectAPI.ChuyenViPham(viphamid, App._appSetting.UserName, App._appSetting.FullName, App._appSetting.DonViID.ToString(), _chuyenqd, PhuongItem.ID.ToString(), NoiDungChuyen, _linhVucItem.TenLinhVuc, _linhVucItem.LinhVucID.ToString());
                if (ds?.Count > 0)
                {
                    // Exactly the text "false" sends the refresh under "_itemBienBan". Any other
                    // value sends it under "_itemQuyetDinh". The payload is the violation id
                    // string.
                    if (_chuyenqd == "false")
                    {
                        MessagingCenter.Send(_viphamid, "_itemBienBan");
                    }
                    else
                    {
                        MessagingCenter.Send(_viphamid, "_itemQuyetDinh");
                    }

                    // Each returned row supplies one device token for the push.
                    var lstTM = new List<string>();
                    lstTM.AddRange(ds.Select(x => x.Token));
                    await App._connectAPI.PushNotifiAsync(lstTM, "Chuyển phản ánh vi phạm!", "Có 1 phản ánh vi phạm được chuyển đến.", _viphamid, "PADT");
                    _common.HideLoading();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                    // When IsChiTiet was passed as true, NavigateToAsyncWithPage(null, 2) runs
                    // before the usual step back.
                    if (_isChiTiet)
                    {
                        await NavigationService.NavigateToAsyncWithPage(null, 2);
                    }
                    await NavigationService.NavigateBackAsync();
                }
                else
                {
                    _common.HideLoading();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin không thành công", "Đóng");
                }

            }
            catch (Exception ex)
            {
                // An exception hides the overlay and shows no alert. IsBusy is then cleared on the
                // line after the catch.
                _common.HideLoading();
            }
            IsBusy = false;
        }
        #endregion
    }
}

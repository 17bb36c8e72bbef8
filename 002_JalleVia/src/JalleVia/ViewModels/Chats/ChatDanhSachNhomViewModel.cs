/*
 * Lists the signed-in user's personal chat groups and the organisational units, and opens a group
 * chat from either one. The first navigation starts both fetches; a return navigation reuses what
 * is already loaded. A personal group opens ChatNhomCaNhanViewModel directly. A unit is first
 * turned into a group by CreateGroupDonVi, and the returned group is opened. ChonLoaiNhom switches
 * IsCN and IsDV so that only one kind of group is selected at a time.
 */
using JalleVia.Commons;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using ShareXayDung.Models;
using Newtonsoft.Json;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    public class ChatDanhSachNhomViewModel : ViewModelBase
    {
        private bool _isDV;
        private bool _isCN = true;
        /// <summary>
        /// Captured once when the view model is built, so a later change to App._appSetting does
        /// not reach these fields.
        /// </summary>
        private long IDCrrrent = App._appSetting.UserID;
        private long donviID = App._appSetting.DonViID;
        ObservableCollection<resultDanhSachNhom> _item;
        ObservableCollection<ListDonVi> _itemdv;
        public bool IsDV
        {
            get { return _isDV; }
            set { _isDV = value; OnPropertyChanged("IsDV"); }
        }
        public bool IsCN
        {
            get { return _isCN; }
            set { _isCN = value; OnPropertyChanged("IsCN"); }
        }
        public ObservableCollection<resultDanhSachNhom> ListGroup
        {
            get { return _item; }
            set { _item = value; OnPropertyChanged("ListGroup"); }
        }
        public ObservableCollection<ListDonVi> ListDonVi
        {
            get { return _itemdv; }
            set { _itemdv = value; OnPropertyChanged("ListDonVi"); }
        }

        /// <summary>
        /// Defaults to "1", matching _isCN being true and _isDV being false at start.
        /// </summary>
        private string _loaiCaNhan = "1";
        public string LoaiCaNhan
        {
            get => _loaiCaNhan;
            set => SetProperty(ref _loaiCaNhan, value, nameof(LoaiCaNhan));
        }
        public ChatDanhSachNhomViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoading = true;
            
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Returning from a chat skips the reload, so the lists shown keep their last fetched
            // contents.
            if (navigationType == NavigationType.Return)
            {
                return base.OnNavigationAsync(parameters, navigationType);
            }
            // Not awaited; the group fetch runs alongside the unit fetch, which is queued on the
            // main thread.
            getDanhSachNhom();
            Device.BeginInvokeOnMainThread(() => //Get list đơn vị

            {
                getDanhSachDonVi();
            });
        
            return base.OnNavigationAsync(parameters, navigationType);
        }
        //Get list nhom đơn vị
        private async void getDanhSachDonVi()
        {
            var results = await App._connectAPI.GetListdonVi();
            if (results != null && results.Count > 0)
            {
                ListDonVi = new ObservableCollection<ListDonVi>(results);
            }
        }
        //Get list nhóm cá nhân
        private async void getDanhSachNhom()
        {
            var results = await App._connectAPI.GetListGroup(IDCrrrent, donviID);
            if (results != null && results.Count > 0)
            {
                foreach (var item in results)
                {
                    // isCreate marks the groups the current user created, by comparing
                    // CreatedUserID with the captured user ID.
                    if (item.CreatedUserID == IDCrrrent)
                    {
                        item.isCreate = true;
                    }
                }
                ListGroup = new ObservableCollection<resultDanhSachNhom>(results);
            }
            // IsLoading is cleared even when no groups came back; ListGroup is replaced only for a
            // non-empty reply.
            IsLoading = false;
        }
        //Click vào nhóm cá nhân
        public Command SelectedGroup
        {
            get
            {
                return new Command<resultDanhSachNhom>(async (item) =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        // groupCode "2" is sent for both personal and unit groups; only unit
                        // groups also carry FlagIDGroup.
                        LichSuModel dt = new LichSuModel()
                        {
                            groupId = item.groupId,
                            FullName = item.groupName,
                            groupName = item.groupName,
                            groupCode = "2",
                        };
                        NavigationParameters navigationParameters = new NavigationParameters();
                        navigationParameters.Add("infoGroup", dt);
                        await NavigationService.NavigateToAsync(typeof(ChatNhomCaNhanViewModel), navigationParameters);
                        IsBusy = false;
                    }
                });
            }
        }
        //Click vào nhóm đơn vị
        public Command SelectedGroupDV
        {
            get
            {
                return new Command<ListDonVi>(async (item) =>
                {
                    // A fresh Common instance is made on every execution to show and hide the
                    // loading indicator.
                    ICommon _common = new Common();
                    if (!IsBusy)
                    {
                        _common.ShowLoading("Đang xử lý");
                        IsBusy = true;
                        // The group name joins the unit name and the user's name with no space,
                        // e.g. unit "A" and user "B" give "A(B)".
                        string _tenDonVi = item.TenDonVi + "(" + App._appSetting.FullName + ")";
                        var results = await App._connectAPI.CreateGroupDonVi(_tenDonVi, item.intPhongBan, item.DonViID.ToString(), App._appSetting.UserID, App._appSetting.DonViID);
                        // A null reply means no chat is opened, but the busy flag and the loading
                        // indicator are still cleared below.
                        if (results != null)
                        {
                            LichSuModel dt = new LichSuModel()
                            {
                                groupId = results.groupId,
                                FullName = results.groupName,
                                groupName = results.groupName,
                                FlagIDGroup = results.ID,
                                groupCode = "2",
                            };
                            NavigationParameters navigationParameters = new NavigationParameters();
                            navigationParameters.Add("infoGroup", dt);
                            await NavigationService.NavigateToAsync(typeof(ChatNhomCaNhanViewModel), navigationParameters);
                        }
                        IsBusy = false;
                        _common.HideLoading();
                    }

                });
            }
        }
        //Chọn tạo mới là nhóm cá nhân hay nhóm đơn vị
        public Command ChonLoaiNhom
        {
            get
            {
                // Any value other than "1" selects unit groups; LoaiCaNhan keeps the raw value
                // passed in.
                return new Command<string>((id) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    this.LoaiCaNhan = id;
                    if (id == "1")
                    {
                        IsCN = true;
                        IsDV = false;
                    }
                    else
                    {
                        IsCN = false;
                        IsDV = true;
                    }
                    IsBusy = false;
                });
            }
        }

    }

}

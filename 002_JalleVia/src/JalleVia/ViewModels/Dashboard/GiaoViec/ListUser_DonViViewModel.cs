using System;
using System.Collections.Generic;
using System.Linq;
using JalleVia.InfiniteScrolling;
using JalleVia.Models.Main;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    public class ListUser_DonViViewModel : ViewModelBase
    {
        public const string ISNGUOITHEODOI_PARAM = "isNguoiTheoDoi";
        public const string USERDONVI_PARAM = "UserDonVi";
        public const string USERNGUOITHEODOI_PARAM = "UserNguoiTheoDoi";
        private List<ListUser_DonVi_Result> _lsttemp;
        private ListUser_DonVi_Result _nguoiTheoDoiTemp;

        private InfiniteScrollCollection<ListUser_DonVi_Result> _lstUser;

        private int pageSize = 50;
        private int pageIndex = 1;
        private string keySearch = "";
        private bool isNguoiTheoDoi = false;
        private bool? _isDonVi = null;

        public InfiniteScrollCollection<ListUser_DonVi_Result> LstUser
        {
            get => _lstUser;
            set => SetProperty(ref _lstUser, value);
        }

        public Command ItemTappedCommand => new Command<ListUser_DonVi_Result>((obj) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                if (isNguoiTheoDoi)
                {
                    //Người theo dõi không cho phép chọn nhiều
                    foreach (var item in LstUser)
                    {
                        if (item.UserID == obj.UserID)
                        {
                            item.IsSelected = !item.IsSelected;
                            if (item.IsSelected)
                            {
                                _nguoiTheoDoiTemp = item;
                            }
                            else
                            {
                                _nguoiTheoDoiTemp = null;
                            }
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                }
                else
                {
                    if (_lsttemp == null)
                    {
                        _lsttemp = new List<ListUser_DonVi_Result>();
                        obj.IsSelected = !obj.IsSelected;
                        _lsttemp.Add(obj);
                    }
                    else
                    {
                        if (obj.IsDonVi == false)
                        {
                            var m = _lsttemp.Find(x => x.UserID == obj.UserID);
                            if (m != null)
                            {
                                m.IsSelected = !m.IsSelected;
                            }
                            else
                            {
                                obj.IsSelected = !obj.IsSelected;
                                _lsttemp.Add(obj);
                            }
                        }
                        else
                        {
                            var m = _lsttemp.Find(x => x.IsDonVi == true && x.DonViID == obj.DonViID);
                            if (m != null)
                            {
                                m.IsSelected = !m.IsSelected;
                            }
                            else
                            {
                                obj.IsSelected = !obj.IsSelected;
                                _lsttemp.Add(obj);
                            }
                        }
                    }
                }
            }
            catch (Exception er)
            {
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
            IsBusy = false;
        });

        public Command GoOK => new Command(async () =>
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            var navstion = new NavigationParameters();
            if (isNguoiTheoDoi)
            {
                navstion.Add(USERNGUOITHEODOI_PARAM, _nguoiTheoDoiTemp);
            }
            else
            {
                var lsttemp = _lsttemp?.Where(x => x.IsSelected)?.ToList();
                if (lsttemp != null)
                {
                    navstion.Add(USERDONVI_PARAM, lsttemp);
                }
            }

            await NavigationService.NavigateBackAsync(navstion);
            IsBusy = false;
        });

        public ListUser_DonViViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
        }

        public Command GoFilter => new Command<string>((param) =>
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            switch (param)
            {
                case "all":
                    _isDonVi = null;
                    methodAdd();
                    break;

                case "dv":
                    _isDonVi = true;
                    methodAdd();
                    break;

                case "cn":
                    _isDonVi = false;
                    methodAdd();
                    break;
            }
            IsBusy = false;
        });

        public Command TimKiemCanBo => new Command<string>((key) =>
        {
            keySearch = key;
            methodAdd();
        });

        public override System.Threading.Tasks.Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(USERDONVI_PARAM))
                {
                    _lsttemp = (List<ListUser_DonVi_Result>)parameters[USERDONVI_PARAM];
                }
                if (parameters.ContainsKey(ISNGUOITHEODOI_PARAM))
                {
                    isNguoiTheoDoi = (bool)parameters[ISNGUOITHEODOI_PARAM];
                }
                if (parameters.ContainsKey(USERNGUOITHEODOI_PARAM))
                {
                    _nguoiTheoDoiTemp = (ListUser_DonVi_Result)parameters[USERNGUOITHEODOI_PARAM];
                }

                methodAdd();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        private void methodAdd()
        {
            LstUser = new InfiniteScrollCollection<ListUser_DonVi_Result>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    pageIndex++;

                    List<ListUser_DonVi_Result> lst;

                    if (isNguoiTheoDoi)
                    {
                        lst = await App._connectAPI.App_GetListUser_ByRoleName(keySearch, pageIndex.ToString(), App._appSetting.RoleName, pageSize.ToString());
                    }
                    else
                    {
                        lst = await App._connectAPI.App_GetListUser_DonVi(keySearch, pageIndex.ToString(), _isDonVi.ToString(), pageSize.ToString());
                    }

                    if (lst?.Count > 0)
                    {
                        if (_lsttemp?.Count > 0)
                        {
                            foreach (var item in lst)
                            {
                                var check = _lsttemp.Find(x => x.IsDonVi ? (x.DonViID == item.DonViID) : (x.UserID == item.UserID));
                                if (check == null)
                                {
                                    if (item.IsDonVi == false)
                                    {
                                        item.Avatar = App._connectAPI.Url_Web + item.Avatar;
                                    }
                                    LstUser.Add(item);
                                }
                            }
                        }
                        else
                        {
                            if (_nguoiTheoDoiTemp != null)
                            {
                                foreach (var item in lst)
                                {
                                    if (item.IsDonVi == false)
                                    {
                                        item.Avatar = App._connectAPI.Url_Web + item.Avatar;
                                    }
                                    item.IsSelected = _nguoiTheoDoiTemp.UserID == item.UserID;
                                    LstUser.Add(item);
                                }
                            }
                            else
                            {
                                foreach (var item in lst)
                                {
                                    if (item.IsDonVi == false)
                                    {
                                        item.Avatar = App._connectAPI.Url_Web + item.Avatar;
                                    }
                                    LstUser.Add(item);
                                }
                            }
                        }
                    }
                    IsPhanTrang = (lst?.Count >= pageSize) ? true : false;
                    IsLoading = false;
                    return lst;
                },
                OnCanLoadMore = () => IsPhanTrang
            };

            if (_lsttemp?.Count > 0)
            {
                foreach (var item in _lsttemp)
                {
                    LstUser.Insert(0, item);
                }
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                GetListUser(keySearch, _isDonVi);
            });
        }

        private async void GetListUser(string keySearch, bool? isDonVi = null)
        {
            pageIndex = 1;
            var lstUser = LstUser;

            try
            {
                List<ListUser_DonVi_Result> lst;

                if (isNguoiTheoDoi)
                {
                    lst = await App._connectAPI.App_GetListUser_ByRoleName(keySearch, pageIndex.ToString(), App._appSetting.RoleName, pageSize.ToString());
                }
                else
                {
                    lst = await App._connectAPI.App_GetListUser_DonVi(keySearch, pageIndex.ToString(), isDonVi.ToString(), pageSize.ToString());
                }

                if (lstUser != LstUser)
                {
                    return;
                }

                if (lst != null)
                {
                    if (_lsttemp?.Count > 0)
                    {
                        foreach (var item in lst)
                        {
                            int check = 0;
                            foreach (var x in _lsttemp)
                            {
                                if (x.IsDonVi == true)
                                {
                                    if (x.DonViID != item.DonViID)
                                    {
                                        continue;
                                    }
                                    check = 1;
                                    break;
                                }
                                else if (x.UserID == item.UserID)
                                {
                                    check = 1;
                                    break;
                                }
                            }
                            if (check == 0)
                            {
                                if (item.IsDonVi == false)
                                {
                                    item.Avatar = App._connectAPI.Url_Web + item.Avatar;
                                }
                                LstUser.Add(item);
                            }
                        }
                    }
                    else
                    {
                        if (_nguoiTheoDoiTemp != null)
                        {
                            foreach (var item in lst)
                            {
                                if (item.IsDonVi == false)
                                {
                                    item.Avatar = App._connectAPI.Url_Web + item.Avatar;
                                }
                                item.IsSelected = _nguoiTheoDoiTemp.UserID == item.UserID;
                                LstUser.Add(item);
                            }
                        }
                        else
                        {
                            foreach (var item in lst)
                            {
                                if (item.IsDonVi == false)
                                {
                                    item.Avatar = App._connectAPI.Url_Web + item.Avatar;
                                }
                                LstUser.Add(item);
                            }
                        }
                    }
                }
                IsPhanTrang = (lst?.Count >= pageSize) ? true : false;
                IsHaveData = (lst?.Count > 0) ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception er)
            {
                IsHaveData = true;
                IsLoadingInit = false;
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }
    }
}

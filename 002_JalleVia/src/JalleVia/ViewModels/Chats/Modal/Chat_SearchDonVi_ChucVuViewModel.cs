/*
 * Filter page that receives the unit and position lists as navigation parameters and shows one of
 * them at a time. Each tap flips an item's IsSelected and adds its id to, or removes it from, the
 * shared App.listSearches or App.listSearches_CV. Nothing is filtered here; GoFilter only
 * navigates back, and the previous page then reads both lists.
 */
using Newtonsoft.Json;
using JalleVia.Models.Chats;
using JalleVia.Models.Main;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using JalleVia.Views.Chats.Modal;

namespace JalleVia.ViewModels.Chats.Modal
{
    public class Chat_SearchDonVi_ChucVuViewModel : ViewModelBase
    {
        private ObservableCollection<ListDonVi> _listDV;
        public ObservableCollection<ListDonVi> ListDonVi
        {
            get => _listDV;
            set
            {
                SetProperty(ref _listDV, value, nameof(ListDonVi));
            }
        }
        private ObservableCollection<ListChucVu> _listCV;
        public ObservableCollection<ListChucVu> ListChucVu
        {
            get => _listCV;
            set
            {
                SetProperty(ref _listCV, value, nameof(ListChucVu));
            }
        } 
        /// <summary>
        /// "1" means the unit list is shown; any other value shows the position list.
        /// </summary>
        string _loaiDV = "1";
        public string LoaiDV
        {
            get => _loaiDV;
            set
            {
                SetProperty(ref _loaiDV, value, nameof(LoaiDV));
            }
        }
        bool _isDV= true;
        public bool IsDV
        {
            get => _isDV;
            set { _isDV = value; OnPropertyChanged(nameof(IsDV)); }
        }
        bool _isCV;
        public bool IsCV
        {
            get => _isCV;
            set { _isCV = value; OnPropertyChanged(nameof(IsCV)); }
        }
        public Chat_SearchDonVi_ChucVuViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            IsLoadingInit = true;
            // The lists are assigned on the main thread because they are bound to the view;
            // IsLoadingInit stays true until they are set.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (parameters.ContainsKey("ListDV"))
                {
                    // These are the same collection objects the calling page holds, so IsSelected
                    // flags set here are still on them when the page is opened again.
                    ListDonVi = (ObservableCollection<ListDonVi>)parameters["ListDV"];
                }
                if (parameters.ContainsKey("ListCV"))
                {
                    ListChucVu = (ObservableCollection<ListChucVu>)parameters["ListCV"];
                }
                IsLoadingInit = false;
            });
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command ChonLoaiNhom
        {
            get => new Command<string>((id) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                IsLoadingInit = true;
                LoaiDV = id;
                if (id=="1")
                {
                    IsCV = false;
                    IsDV = true;
                }
                else
                {
                    IsCV = true;
                    IsDV = false;
                }

                IsLoadingInit = false;
                IsBusy = false;
            });
        }

        /// <summary>
        /// Ids are stored as strings because the calling page compares them with
        /// DonViId?.ToString().
        /// </summary>
        public Command CheckedItemDV => new Command<ListDonVi>(async (ListDonVi item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            item.IsSelected = !item.IsSelected;
            if (item.IsSelected)
            {
                App.listSearches.Add(item.DonViID.ToString());
            }
            else
            {
                App.listSearches.Remove(item.DonViID.ToString());
            }
            IsBusy = false;
        });
        public Command CheckedItemCV => new Command<ListChucVu>((ListChucVu item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            item.IsSelected = !item.IsSelected;
            if (item.IsSelected)
            {
                // The position id is stored as the string the calling page compares with
                // ChucVuID?.ToString().
                App.listSearches_CV.Add(item.id.ToString());
            }
            else
            {
                App.listSearches_CV.Remove(item.id.ToString());
            }
            IsBusy = false;
        });

        public Command GoFilter
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // Going back triggers the calling page's non-New navigation, which applies the
                // selected ids.
                await NavigationService.NavigateBackAsync();
                IsBusy = false;
            });
        }
    }
}

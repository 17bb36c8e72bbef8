using JalleVia.Models.Chats.Lichsu;
using NugetNavigation;
using Realms;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Chats
{
    /// <summary>
    /// The conversation list of the chat tab (ChatLichSu): the user's conversations kept in Realm,
    /// newest first, each with its unread count, and the tab badge with the number of conversations
    /// that have unread messages. The list is read again when the history is downloaded
    /// ("reloadData_History"), when a message arrives while it shows ("sendMessage_History") and on
    /// return from a chat or to the tab; the badge when the unread messages change ("countReadMessage").
    /// </summary>
    public class ChatLichSuViewModel : ViewModelBase, IActiveAware
    {
        Realm _realm = Realm.GetInstance(App._appSetting.UserName + ".db");
        long IDCrrrent = App._appSetting.UserID;
        long donviID = App._appSetting.DonViID;
        string keySearch = "";

        ObservableCollection<LichSuModel> _items;
        public ObservableCollection<LichSuModel> Items { get => _items; set => SetProperty(ref _items, value); }

        int _countBadge;
        public int CountBadge { get => _countBadge; set => SetProperty(ref _countBadge, value); }

        public ChatLichSuViewModel(INavigationService navigationService) : base(navigationService)
        {
            MessagingCenter.Subscribe<string>(this, "reloadData_History", (text) => Device.BeginInvokeOnMainThread(GetDataLocal));
            MessagingCenter.Subscribe<objdata>(this, "sendMessage_History", (item) => GetDataLocal());
            MessagingCenter.Subscribe<string>(this, "countReadMessage", (text) => Device.BeginInvokeOnMainThread(GetCountUnRead));
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            GetDataLocal();
            GetCountUnRead();
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public event EventHandler IsActiveChanged;

        bool _isActive;
        public bool IsActive { get => _isActive; set => SetProperty(ref _isActive, value, () => RaiseIsActiveChanged()); }

        /// <summary>The tab shown again: the conversations and the badge are read again.</summary>
        protected virtual void RaiseIsActiveChanged()
        {
            IsActiveChanged?.Invoke(this, EventArgs.Empty);
            if (IsActive)
            {
                GetDataLocal();
                GetCountUnRead();
            }
        }

        public Command<string> TimKiemCommand => new Command<string>((text) =>
        {
            keySearch = text;
            GetDataLocal();
        });

        /// <summary>
        /// Opens the conversation as the push routes do (App.goPageChat): a private chat (code "6")
        /// with the other member, a personal or unit group (code "2"), or else a work group.
        /// </summary>
        public Command<LichSuModel> SelectedPerson => new Command<LichSuModel>(async (item) =>
        {
            if (IsBusy || item == null)
                return;
            IsBusy = true;
            var param = new NavigationParameters();
            if (item.groupCode == "6")
            {
                // Of the members in receiverid ("12,40" or the other's "40"), the other one is the one
                // left without the current user's id, as ChatSharedImageViewModel reads it; a row
                // without it (receiverid empty) keeps its sender.
                if (item.senderid == IDCrrrent && long.TryParse(item.receiverid?.Replace(IDCrrrent + ",", "")?.Replace("," + IDCrrrent, ""), out var other))
                    item.senderid = other;
                param.Add("infoUser", item);
                await NavigationService.NavigateToAsync(typeof(ChatingPrivatedViewModel), param);
            }
            else
            {
                param.Add("infoGroup", item);
                await NavigationService.NavigateToAsync(item.groupCode == "2" ? typeof(ChatNhomCaNhanViewModel) : typeof(ChatCongViecViewModel), param);
            }
            IsBusy = false;
        });

        public Command EventGoDanhSach => new Command(async () => await NavigationService.NavigateToAsync(typeof(ChatDanhSachNhomViewModel)));

        public Command EventGoAddNhom => new Command(async () => await NavigationService.NavigateToAsync(typeof(ChatTaoNhomViewModel)));

        public Command EventGoTroChuyen => new Command(async () => await NavigationService.NavigateToAsync(typeof(ChatDanhSachNguoiDungViewModel)));

        void GetDataLocal()
        {
            IsLoadingInit = Items == null;
            Items = new ObservableCollection<LichSuModel>(App._common.GetDataLocal(keySearch, _realm) ?? new System.Collections.Generic.List<LichSuModel>());
            IsHaveData = Items.Count > 0;
            IsLoadingInit = false;
        }

        async void GetCountUnRead()
        {
            CountBadge = (await App._connectAPI.GetHistory_UnRead(IDCrrrent, donviID))?.Count ?? 0;
        }

        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<string>(this, "reloadData_History");
            MessagingCenter.Unsubscribe<objdata>(this, "sendMessage_History");
            MessagingCenter.Unsubscribe<string>(this, "countReadMessage");
        }
    }
}

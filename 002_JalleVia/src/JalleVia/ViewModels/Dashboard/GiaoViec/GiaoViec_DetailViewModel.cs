/*
 * Shows one item fetched by the id received on forward navigation. It prepares the same collapsed
 * text and '@'-separated attachment lists as the list screen, then loads the item's history in the
 * background into QuyTrinhs. LoaiChiTiet holds the value chosen through ChonLoaiChiTiet, starting
 * at '1'. The copy, share and forward modal works through TextCopy as on the list screen, and
 * GoChat opens the chat for the loaded item.
 */
using JalleVia.Models.Main;
using JalleVia.Commons;
using Microsoft.AppCenter.Crashes;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;
using Plugin.Clipboard;
using Xamarin.Essentials;
using JalleVia.ViewModels.Chats;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using NugetNavigation;

namespace JalleVia.ViewModels.Dashboard.GiaoViec
{
    class GiaoViec_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected, and used only for the copy toast; every other helper call goes through
        /// App._common.
        /// </summary>
        ICommon common;
        private App_ThongKe_GiaoViecByUserID_Result _chitiet_GiaoViec;
        public App_ThongKe_GiaoViecByUserID_Result ChiTiet_GiaoViec
        {
            get => _chitiet_GiaoViec;
            set => SetProperty(ref _chitiet_GiaoViec, value);
        }
        private List<App_ThongKe_GiaoViec_QuaTrinhByID_Result> _quyTrinhs;
        public List<App_ThongKe_GiaoViec_QuaTrinhByID_Result> QuyTrinhs
        {
            get => _quyTrinhs;
            set => SetProperty(ref _quyTrinhs, value);
        }

        private bool _isModalCopy;
        private string _textCopy;
        private bool _isOption;

        /// <summary>
        /// Starts at '1' and is replaced only by ChonLoaiChiTiet.
        /// </summary>
        string _loaiChiTiet = "1";
        public string LoaiChiTiet
        {
            get => _loaiChiTiet;
            set => SetProperty(ref _loaiChiTiet, value);
        }
        public GiaoViec_DetailViewModel(INavigationService navigationService, ICommon common)
                : base(navigationService)
        {
            this.common = common;
        }
        /// <summary>
        /// Only a forward navigation loads data, using the 'ID' parameter as a string; returning to
        /// this screen keeps what was loaded.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.ForwardTo)
            {
                InItData(parameters["ID"]?.ToString());
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// async void, so the navigation handler does not wait for it; errors in the main fetch and
        /// parsing reach the catch below.
        /// </summary>
        private async void InItData(string GiaoViecID)
        {
            try
            {
                IsLoadingInit = true;
                // IsHaveData is raised while loading and lowered only when the fetch returns null
                // or throws.
                IsHaveData = true;
                var s = await App._connectAPI.ThongKe_GiaoViecChiTiet(GiaoViecID);
                if (s != null)
                {
                    // Content longer than 200 characters starts collapsed; for example, 250
                    // characters show the first 200 with IsXemThem true, which XemThemCommand
                    // toggles.
                    if (s.NoiDungGiaoViec?.Length > 200)
                    {
                        s.IsXemThem = true;
                        s.noiDungRutGon = s.NoiDungGiaoViec.Substring(0, 200);
                        s.TextXemThem = " ...[Xem thêm]";
                    }
                    else
                    {
                        s.noiDungRutGon = s.NoiDungGiaoViec;
                    }
                    // Task and report files are split on '@', empty pieces are skipped, and each
                    // name is the text after the last '/'; 'a/x.pdf@' gives one entry, x.pdf.
                    if (!string.IsNullOrEmpty(s.FileGiaoViec))
                    {
                        var list = s.FileGiaoViec.Split('@');
                        s.IsListFile = true;
                        List<ListFile> ar_chuaky = new List<ListFile>();
                        foreach (var i in list)
                        {
                            if (!string.IsNullOrEmpty(i))
                            {
                                var lastItem = i.Split('/').Last();
                                ar_chuaky.Add(new ListFile()
                                {
                                    path = i,
                                    name = lastItem
                                });
                            }
                        }
                        s.attachFileEntrys = ar_chuaky;
                    }
                    if (!string.IsNullOrEmpty(s.FileBaoCao))
                    {
                        var list = s.FileBaoCao.Split('@');
                        s.IsListFileBaoCao = true;
                        List<ListFile> ar_chuaky = new List<ListFile>();
                        foreach (var i in list)
                        {
                            if (!string.IsNullOrEmpty(i))
                            {
                                var lastItem = i.Split('/').Last();
                                ar_chuaky.Add(new ListFile()
                                {
                                    path = i,
                                    name = lastItem
                                });
                            }
                        }
                        s.attachFileBaoCao = ar_chuaky;
                    }
                    // Assigned only after every display field is filled in, so bindings receive a
                    // finished item.
                    ChiTiet_GiaoViec = s;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Cleared before the history arrives, so the detail shows while history is still
                // loading.
                IsLoadingInit = false;
                // History loads on a pool thread and is not awaited. Exceptions thrown in it do
                // not reach the catch below, and QuyTrinhs is set back on the main thread.
                _ = Task.Run(async () =>
                  {
                      var listQuaTrinh = await App._connectAPI.ThongKe_GiaoViecQuaTrinh(GiaoViecID);
                      // A null or empty history leaves QuyTrinhs as it was.
                      if (listQuaTrinh?.Count > 0)
                      {
                          foreach (var item in listQuaTrinh)
                          {
                              // History entries keep their files in UpLoadURL, which is parsed the
                              // same way into attachFileEntrys.
                              if (!string.IsNullOrEmpty(item.UpLoadURL))
                              {
                                  var list = item.UpLoadURL.Split('@');
                                  item.IsListFile = true;
                                  List<ListFile> ar_chuaky = new List<ListFile>();
                                  foreach (var i in list)
                                  {
                                      if (!string.IsNullOrEmpty(i))
                                      {
                                          var lastItem = i.Split('/').Last();
                                          ar_chuaky.Add(new ListFile()
                                          {
                                              path = i,
                                              name = lastItem
                                          });
                                      }
                                  }
                                  item.attachFileEntrys = ar_chuaky;
                              }
                          }
                          Device.BeginInvokeOnMainThread(() => QuyTrinhs = new List<App_ThongKe_GiaoViec_QuaTrinhByID_Result>(listQuaTrinh));
                      }
                  });

            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// Returns straight to the main page; IsBusy ignores repeated taps until that navigation
        /// completes.
        /// </summary>
        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Stores whatever string the view passes as LoaiChiTiet, guarded by IsBusy.
        /// </summary>
        public ICommand ChonLoaiChiTiet
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// The same expand and collapse as the list screen. When IsXemThem is true, the full text
        /// shows with ' [Thu gọn]'; otherwise it goes back to 200 characters, and the flag flips
        /// after either case. Content of 200 characters or fewer is left alone.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (obj.NoiDungGiaoViec?.Length > 200)
                    {
                        if (obj.IsXemThem == true)
                        {
                            obj.noiDungRutGon = obj.NoiDungGiaoViec;
                            obj.TextXemThem = " [Thu gọn]";
                        }
                        else
                        {
                            obj.noiDungRutGon = obj.NoiDungGiaoViec.Substring(0, 200);
                            obj.TextXemThem = " ...[Xem thêm]";
                        }
                        obj.IsXemThem = !obj.IsXemThem;
                    }
                });
            }
        }
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }

        /// <summary>
        /// Stores the text before showing the modal, because copy, share and forward all read
        /// TextCopy.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }

        /// <summary>
        /// Closes the modal, copies TextCopy to the clipboard and toasts through the injected
        /// common.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    common.Toast("Đã sao chép");
                });
            }
        }
        /// <summary>
        /// Closes the modal first, then opens the system share sheet with TextCopy.
        /// </summary>
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
        /// <summary>
        /// Sends TextCopy as 'myUrl', with 'img' set to '0', to the shared-image chat screen, and
        /// closes the modal after navigation returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == false)
                    {
                        IsBusy = true;
                        var param = new NavigationParameters();
                        param.Add("myUrl", TextCopy);
                        param.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        /// <summary>
        /// Opens a parsed attachment by name and path; an entry with an empty path is ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Works on ChiTiet_GiaoViec rather than a command parameter. If the detail has not loaded,
        /// reading it throws a NullReferenceException, and the catch clears busy and the loading
        /// popup. A non-null group reply opens the chat with 'infoGroup'; a null one only hides the
        /// popup.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command(async () =>
                {

                    try
                    {
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        long gid = ChiTiet_GiaoViec.GiaoViecID;
                        var s = await App._connectAPI.CheckGroupCongViec(ChiTiet_GiaoViec.NoiDungGiaoViec, "17", gid, App._appSetting.UserID, App._appSetting.DonViID);
                        if (s != null)
                        {
                            var param = new NavigationParameters();
                            LichSuModel cls = new LichSuModel();
                            cls.groupCode = s.groupCode;
                            cls.groupId = s.groupId;
                            cls.FullName = App._common.GetNameGroupCongViec(s.groupCode);
                            cls.groupName = ChiTiet_GiaoViec.NoiDungGiaoViec;
                            cls.FlagIDGroup = gid;
                            param.Add("infoGroup", cls);
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);

                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }
    }

}

/*
 * Shows a paged, searchable list of job-assignment records fetched with
 * _connectAPI.ThongKe_GiaoViecByUserID, filtered by the user and unit from app settings, the fixed
 * loaitk, the hanxuly navigation value and keySearch. OnNavigatedTo, TimKiemCommand and GoCapNhat
 * all rebuild ListData through InitData, which loads page 1 and installs a load-more callback that
 * fetches later pages with the same filters. Each fetched row is prepared for display: attachment
 * strings become file lists and long text gets a 200-character preview. Row commands toggle
 * sections, open files, expand text or open chat, detail and report pages, while a copy modal
 * shares TextCopy with the copy, share and forward commands.
 */
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Services.InfiniteScrolling;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    /// <summary>
    /// The API client, settings, common helpers and the IsBusy, IsLoading, IsLoadingInit,
    /// IsHaveData, IsLoadShimmer and IsPhanTrang flags used here are inherited from ViewModelBase.
    /// </summary>
    public class GiaoViec_CV_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only from the "hanxuly" navigation parameter and passed unchanged to every page
        /// request.
        /// </summary>
        private string hanxuly;
        /// <summary>
        /// Fixed filter value sent with every request; nothing in this class changes it.
        /// </summary>
        private string loaitk = "XL";
        /// <summary>
        /// Page counter: InitData resets it to 1 and each load-more call increments it before
        /// requesting.
        /// </summary>
        private int pageNum;
        /// <summary>
        /// Sent as the page size and also used as the paging threshold: a page returning fewer than
        /// 20 rows turns IsPhanTrang off.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Kept after a search, so later pages and GoCapNhat refreshes reuse the last text until
        /// the next search.
        /// </summary>
        private string keySearch = "";
        /// <summary>
        /// Replaced by a new collection on every InitData run; InitData also compares this
        /// reference to drop a stale first-page response.
        /// </summary>
        private InfiniteScrollCollection<Models.Main.App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<Models.Main.App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }
        public GiaoViec_CV_ListViewModel(
            Prism.Navigation.INavigationService navigationService,
            Commons.ICommon common,
            Commons.Settings.IAppSettings appSettings)
            : base(navigationService, common, appSettings)
        {
            // The page starts in its loading state with the shimmer on, until InitData finishes or
            // fails.
            IsHaveData = false;
            IsLoadShimmer = true;
        }

        public override void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Only a new navigation that carries hanxuly starts the first load; without that key
            // the list stays null.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    hanxuly = parameters["hanxuly"]?.ToString();
                    InitData();
                }
            }
            // Returning from another page with IsGoBack true reloads the list with the current
            // filters; the cast requires a bool under that key.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.Back)
            {
                if (parameters.ContainsKey("IsGoBack"))
                {
                    var IsGoBack = (bool)parameters["IsGoBack"];
                    if (IsGoBack)
                    {
                        InitData();
                    }
                }
            }
        }
        /// <summary>
        /// async void, so callers cannot await it: control returns to them at the first await and
        /// exceptions reach only the catch below.
        /// </summary>
        private async void InitData()
        {
            try
            {
                pageNum = 1;
                // The paging callbacks read pageNum, keySearch and hanxuly when they run, so a
                // later search also changes what later pages request.
                ListData = new InfiniteScrollCollection<Models.Main.App_ThongKe_GiaoViecByUserID_Result>()
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the request, so after the first load of page 1 the
                        // next calls ask for pages 2, 3 and so on.
                        pageNum++;
                        var result = await _connectAPI.ThongKe_GiaoViecByUserID(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        if (result?.Count > 0)
                        {
                            foreach (var item in result)
                            {
                                // FileGiaoViec holds paths joined by '@'; empty pieces from
                                // doubled or edge separators are skipped and the name is the text
                                // after the last '/'. Example: "a/b/x.pdf@c/y.doc" gives x.pdf and
                                // y.doc.
                                if (!string.IsNullOrEmpty(item.FileGiaoViec))
                                {
                                    item.IsListFile = true;
                                    string[] files = item.FileGiaoViec.Split('@');
                                    List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                                    foreach (var filepath in files)
                                    {
                                        if (!string.IsNullOrEmpty(filepath))
                                        {
                                            var namefile = filepath.Split('/').Last();
                                            listFiles.Add(new Models.Main.ListFile { path = filepath, name = namefile });
                                        }
                                    }
                                    item.attachFileEntrys = listFiles;
                                }
                                // FileBaoCao is split by the same rule into attachFileBaoCao for
                                // the report attachments.
                                if (!string.IsNullOrEmpty(item.FileBaoCao))
                                {
                                    item.IsListFileBaoCao = true;
                                    string[] files = item.FileBaoCao.Split('@');
                                    List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                                    foreach (var filepath in files)
                                    {
                                        if (!string.IsNullOrEmpty(filepath))
                                        {
                                            var namefile = filepath.Split('/').Last();
                                            listFiles.Add(new Models.Main.ListFile { path = filepath, name = namefile });
                                        }
                                    }
                                    item.attachFileBaoCao = listFiles;
                                }
                                //Xu ly NoiDung 
                                if (item.NoiDungGiaoViec?.Length > 200)
                                {
                                    // Text over 200 characters, for example 350, is cut to its
                                    // first 200 and marked collapsed so XemThemCommand can expand
                                    // it.
                                    item.IsXemThem = true;
                                    item.noiDungRutGon = item.NoiDungGiaoViec.Substring(0, 200);
                                    item.TextXemThem = " ...[Xem thêm]";
                                }
                                else
                                {
                                    // Covers text of 200 characters or fewer and null text,
                                    // because a null length compares false and the preview is then
                                    // null.
                                    item.noiDungRutGon = item.NoiDungGiaoViec;
                                }
                            }
                        }
                        // A full page of 20 rows allows another load-more call; a shorter, empty
                        // or null result stops paging.
                        IsPhanTrang = (result?.Count >= pageSize) ? true : false;
                        IsLoading = false;
                        return result;
                    },
                    OnCanLoadMore = () => IsPhanTrang,
                };
                // Captures this run's collection before awaiting: if a search or refresh starts
                // another InitData meanwhile, ListData changes and this response is discarded
                // instead of mixing into the newer list.
                var currentList = ListData;
                var data = await _connectAPI.ThongKe_GiaoViecByUserID(_appSetting.UserID.ToString(), _appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                if (currentList != ListData) return;
                // A null or empty result, or a first row whose GiaoViecID is 0 or less, counts as
                // no data.
                if (data?.Count > 0 && data[0].GiaoViecID > 0)
                {
                    foreach (var item in data)
                    {
                        if (!string.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            string[] files = item.FileGiaoViec.Split('@');
                            List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                            foreach (var filepath in files)
                            {
                                if (!string.IsNullOrEmpty(filepath))
                                {
                                    var namefile = filepath.Split('/').Last();
                                    listFiles.Add(new Models.Main.ListFile { path = filepath, name = namefile });
                                }
                            }
                            item.attachFileEntrys = listFiles;
                        }
                        if (!string.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            string[] files = item.FileBaoCao.Split('@');
                            List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                            foreach (var filepath in files)
                            {
                                if (!string.IsNullOrEmpty(filepath))
                                {
                                    var namefile = filepath.Split('/').Last();
                                    listFiles.Add(new Models.Main.ListFile { path = filepath, name = namefile });
                                }
                            }
                            item.attachFileBaoCao = listFiles;
                        }
                        //Xu ly NoiDung 
                        if (item.NoiDungGiaoViec?.Length > 200)
                        {
                            item.IsXemThem = true;
                            item.noiDungRutGon = item.NoiDungGiaoViec.Substring(0, 200);
                            item.TextXemThem = " ...[Xem thêm]";
                        }
                        else
                        {
                            item.noiDungRutGon = item.NoiDungGiaoViec;
                        }
                        // First-page rows are added one by one to the collection created above.
                        ListData.Add(item);
                    }
                }
                else
                {
                    IsHaveData = false;
                }
                // Same paging rule as load-more: exactly 20 rows on page 1 enables a request for
                // page 2.
                IsPhanTrang = (data?.Count >= pageSize) ? true : false;
                IsLoadShimmer = false;
            }
            catch (Exception)
            {
                // On failure the shimmer and load-more indicator are cleared; rows already added
                // stay in ListData.
                IsLoadShimmer = false;
                IsLoading = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Stores the search text and reloads from page 1. InitData is async void, so IsBusy is
        /// cleared as soon as the request starts and only guards this synchronous part.
        /// </summary>
        public Command TimKiemCommand =>
            new Command<string>((text) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsLoadingInit = true;
                IsHaveData = false;
                keySearch = text;
                InitData();
                IsBusy = false;
            });
        /// <summary>
        /// Reloads page 1 with the current keySearch and hanxuly.
        /// </summary>
        public Command GoCapNhat =>
          new Command(() =>
          {
              if (IsBusy) return;
              IsBusy = true;
              IsLoadingInit = true;
              InitData();
              IsBusy = false;
          });
        /// <summary>
        /// Flips IsShow on the tapped row, writing through ListData by index to the same instance
        /// that was passed in.
        /// </summary>
        public Command ShowCommand =>
           new Command<Models.Main.App_ThongKe_GiaoViecByUserID_Result>((obj) =>
           {
               if (IsBusy) return;
               IsBusy = true;
               if (!obj.IsShow)
               {
                   ListData[ListData.IndexOf(obj)].IsShow = true;
               }
               else
               {
                   ListData[ListData.IndexOf(obj)].IsShow = false;
               }
               IsBusy = false;
           });
        /// <summary>
        /// Same toggle for the IsShow_BC flag.
        /// </summary>
        public Command ShowCommand_BC =>
           new Command<Models.Main.App_ThongKe_GiaoViecByUserID_Result>((obj) =>
           {
               if (IsBusy) return;
               IsBusy = true;
               if (!obj.IsShow_BC)
               {
                   ListData[ListData.IndexOf(obj)].IsShow_BC = true;
               }
               else
               {
                   ListData[ListData.IndexOf(obj)].IsShow_BC = false;
               }
               IsBusy = false;
           });
        /// <summary>
        /// Opens one of the attachments built during loading; an entry with an empty path does
        /// nothing.
        /// </summary>
        public Command TapTinDinhKiem =>
          new Command<Models.Main.ListFile>((obj) =>
          {
              if (IsBusy) { return; }
              IsBusy = true;
              if (!string.IsNullOrEmpty(obj.path))
              {
                  _common.OpenFileDocument(obj.name, "", obj.path, "NhiemVu");
              }
              IsBusy = false;
          });
        /// <summary>
        /// Switches between the full text and the 200-character preview; text of 200 characters or
        /// fewer is left alone. IsXemThem true means collapsed: a tap shows the full text with the
        /// collapse label and sets IsXemThem false.
        /// </summary>
        public Xamarin.Forms.Command XemThemCommand =>
            new Xamarin.Forms.Command<Models.Main.App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                //Xu ly NoiDung 
                if (obj.NoiDungGiaoViec?.Length > 200)
                {
                    if (obj.IsXemThem)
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
        /// <summary>
        /// Asks CheckGroupCongViec for the chat group tied to the row's GiaoViecID, with the row
        /// text as group name, and opens ChatCongViec with a LichSuModel built from the reply. A
        /// null reply only hides the loader.
        /// </summary>
        public Command GoChat =>
          new Command<Models.Main.App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
          {
              try
              {
                  if (IsBusy) return;
                  IsBusy = true;
                  _common.ShowLoading("Đang vào nhóm...");
                  var FlagIDGroup = obj.GiaoViecID;
                  var groupName = obj.NoiDungGiaoViec;
                  var result = await _connectAPI.CheckGroupCongViec(groupName, "17", FlagIDGroup, _appSetting.UserID, _appSetting.DonViID);
                  if (result != null)
                  {
                      NavigationParameters param = new NavigationParameters();
                      LichSuModel lc = new LichSuModel();
                      lc.groupCode = result.groupCode;
                      lc.groupId = result.groupId;
                      lc.FullName = _common.GetNameGroupCongViec(result.groupCode);
                      lc.groupName = groupName;
                      lc.FlagIDGroup = FlagIDGroup;
                      param.Add("infoGroup", lc);
                      _common.HideLoading();
                      await NavigationService.NavigateAsync(new Uri("/ChatCongViec", UriKind.Relative), param);
                  }
                  else
                  {
                      _common.HideLoading();
                  }
                  IsBusy = false;
              }
              catch (Exception)
              {
                  // On any exception IsBusy and the loader are reset so the command can run again.
                  IsBusy = false;
                  _common.HideLoading();
                  System.Diagnostics.Debugger.Break();
              }
          });
        /// <summary>
        /// Passes GiaoViecID under "ID", the key GiaoViec_DetailViewModel.OnNavigatedTo reads on a
        /// new navigation.
        /// </summary>
        public Command GoDetail =>
           new Command<Models.Main.App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
           {
               NavigationParameters param = new NavigationParameters();
               param.Add("ID", obj.GiaoViecID);
               await NavigationService.NavigateAsync(new Uri("/GiaoViec_Detail", UriKind.Relative), param);
           });
        /// <summary>
        /// Copy modal state: ClickOpenModalCopy stores the text and opens it, and copying, sharing
        /// and forwarding each close it.
        /// </summary>
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        private string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        private bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        public Xamarin.Forms.Command ClickCloseModalCopy =>
         new Xamarin.Forms.Command(() =>
        {
            IsModalCopy = false;
        });
        public Xamarin.Forms.Command ClickOpenModalCopy =>
       new Xamarin.Forms.Command<string>((item) =>
       {
           TextCopy = item;
           IsModalCopy = true;
       });

        public Xamarin.Forms.Command ClickCopyText =>
        new Xamarin.Forms.Command(() =>
        {
            // The modal closes first, then TextCopy goes to the clipboard and a toast confirms it.
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép");
        });
        public Xamarin.Forms.Command ShareApp =>
         new Xamarin.Forms.Command(async () =>
         {
             IsModalCopy = false;
             await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest { Text = TextCopy, Title = "Chia sẻ tin nhắn" });
         });
        /// <summary>
        /// Sends TextCopy to ChatSharedImage as "myUrl" with "img" set to "0"; the modal closes
        /// only after the navigation call returns.
        /// </summary>
        public Xamarin.Forms.Command ClickChuyenTiep =>
        new Xamarin.Forms.Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                param.Add("myUrl", TextCopy);
                param.Add("img", "0");
                await NavigationService.NavigateAsync(new Uri("/ChatSharedImage", UriKind.Relative), param);
                IsModalCopy = false;
                IsBusy = false;
            }
        });

        /// <summary>
        /// Hands the whole row object to the BaoCao page under "GiaoViecObj".
        /// </summary>
        public Command GoBaoCao =>
           new Command<Models.Main.App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
           {
               if (IsBusy) return;
               IsBusy = true;
               NavigationParameters param = new NavigationParameters();
               param.Add("GiaoViecObj", obj);
               await NavigationService.NavigateAsync(new Uri("/BaoCao", UriKind.Relative), param);
               IsBusy = false;
           });

    }
}

/*
 * Shows a single job-assignment record and its process history. On a new navigation OnNavigatedTo
 * passes the "ID" parameter to InItData, which loads the record with ThongKe_GiaoViecChiTiet,
 * builds its text preview and attachment lists, publishes it as ChiTiet_GiaoViec, then starts a
 * background fetch of the history steps into QuyTrinhs. LoaiChiTiet selects which section is
 * shown. The other commands act on the loaded record: expanding text, opening files, joining its
 * chat group, returning to the root page, and the copy, share and forward modal.
 */
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Main.GiaoViec
{
    class GiaoViec_DetailViewModel : ViewModelBase
    {
        private Models.Main.App_ThongKe_GiaoViecByUserID_Result _chitiet_GiaoViec;
        /// <summary>
        /// Stays null until the background history fetch returns at least one step; an empty or
        /// null result leaves it unchanged.
        /// </summary>
        private List<Models.Main.App_ThongKe_GiaoViec_QuaTrinhByID_Result> _quyTrinhs;

        public Models.Main.App_ThongKe_GiaoViecByUserID_Result ChiTiet_GiaoViec
        {
            get { return _chitiet_GiaoViec; }
            set { SetProperty(ref _chitiet_GiaoViec, value); }
        }
        public List<Models.Main.App_ThongKe_GiaoViec_QuaTrinhByID_Result> QuyTrinhs
        {
            get { return _quyTrinhs; }
            set { SetProperty(ref _quyTrinhs, value); }
        }
        /// <summary>
        /// Starts at "1"; ChonLoaiChiTiet replaces it with whatever string the command parameter
        /// carries.
        /// </summary>
        private string _loaiChiTiet = "1";
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }

        public GiaoViec_DetailViewModel(Prism.Navigation.INavigationService navigationService,
           Commons.ICommon common,
           Commons.Settings.IAppSettings appSettings) : base(navigationService, common, appSettings)
        {

        }
        /// <summary>
        /// Clears the navigation stack back to the root page; IsBusy blocks repeated taps while it
        /// runs.
        /// </summary>
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.GoBackToRootAsync();
            IsBusy = false;
        });
        public ICommand ChonLoaiChiTiet =>
           new Command<string>((id) =>
           {
               if (IsBusy) return;
               IsBusy = true;
               LoaiChiTiet = id;
               IsBusy = false;
           });

        /// <summary>
        /// With IsXemThem false (expanded), a tap restores the 200-character preview and the expand
        /// label; text of 200 characters or fewer is ignored.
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
        /// Copy modal state: ClickOpenModalCopy stores the text and opens it, and copy, share and
        /// forward each close it.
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
        /// Forwards TextCopy to ChatSharedImage as "myUrl" with "img" set to "0"; the modal closes
        /// after navigation returns.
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
        /// Opens one of the attachments built in InItData; an entry with an empty path does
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
        /// Uses the loaded ChiTiet_GiaoViec, so it throws if run before the detail has loaded; the
        /// catch then hides the loader.
        /// </summary>
        public Command GoChat =>
         new Command(async () =>
         {
             try
             {
                 if (IsBusy) return;
                 IsBusy = true;
                 _common.ShowLoading("Đang vào nhóm...");
                 var FlagIDGroup = ChiTiet_GiaoViec.GiaoViecID;
                 var groupName = ChiTiet_GiaoViec.NoiDungGiaoViec;
                 var result = await _connectAPI.CheckGroupCongViec(groupName, "17", FlagIDGroup, _appSetting.UserID, _appSetting.DonViID);
                 // A null reply only hides the loader and the page stays where it is.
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
                 IsBusy = false;
                 _common.HideLoading();
                 System.Diagnostics.Debugger.Break();
             }
         });
        public override void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Loads only on a new navigation; coming back from a pushed page keeps the record
            // already shown.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
            {
                InItData(parameters["ID"]?.ToString());
            }
        }
        /// <summary>
        /// async void started from OnNavigatedTo. IsHaveData is set true up front and turned false
        /// only for a null record or an exception, while IsLoadingInit brackets the record request.
        /// </summary>
        private async void InItData(string GiaoViecID)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                var bc = await _connectAPI.ThongKe_GiaoViecChiTiet(GiaoViecID);
                // A null record switches to the no-data state, but the history fetch below still
                // runs for the same ID.
                if (bc != null)
                {
                    //Xu ly NoiDung 
                    if (bc.NoiDungGiaoViec?.Length > 200)
                    {
                        // Same preview rule as the list page: a 250-character text starts
                        // collapsed to its first 200 characters with the expand label.
                        bc.IsXemThem = true;
                        bc.noiDungRutGon = bc.NoiDungGiaoViec.Substring(0, 200);
                        bc.TextXemThem = " ...[Xem thêm]";
                    }
                    else
                    {
                        bc.noiDungRutGon = bc.NoiDungGiaoViec;
                    }
                    // FileGiaoViec and FileBaoCao hold '@'-joined paths; empty pieces are dropped
                    // and each name is the part after the last '/', so "a/x.pdf@" gives one file,
                    // x.pdf.
                    if (!string.IsNullOrEmpty(bc.FileGiaoViec))
                    {
                        string[] files = bc.FileGiaoViec.Split('@');
                        bc.IsListFile = true;
                        List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                        foreach (var item in files)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                var nameFile = item.Split('/').Last();
                                listFiles.Add(new Models.Main.ListFile { path = item, name = nameFile });
                            }
                        }
                        bc.attachFileEntrys = listFiles;
                    }
                    if (!string.IsNullOrEmpty(bc.FileBaoCao))
                    {
                        string[] files = bc.FileBaoCao.Split('@');
                        bc.IsListFileBaoCao = true;
                        List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                        foreach (var item in files)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                var nameFile = item.Split('/').Last();
                                listFiles.Add(new Models.Main.ListFile { path = item, name = nameFile });
                            }
                        }
                        bc.attachFileBaoCao = listFiles;
                    }
                    // Assigned only after every display field is filled, so bindings receive the
                    // finished record.
                    ChiTiet_GiaoViec = bc;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Cleared before the history request, so the record is shown while its steps are
                // still loading.
                IsLoadingInit = false;
                // Runs unawaited on a thread-pool thread; its exceptions are not caught by the
                // surrounding try, and QuyTrinhs is set back on the main thread.
                Task.Run(async () =>
                {
                    var result = await _connectAPI.ThongKe_GiaoViecQuaTrinh(GiaoViecID);
                    if (result?.Count > 0)
                    {
                        foreach (var item in result)
                        {
                            // Each step's UpLoadURL is split into attachFileEntrys by the same '@'
                            // and '/' rule.
                            if (!string.IsNullOrEmpty(item.UpLoadURL))
                            {
                                string[] files = item.UpLoadURL.Split('@');
                                item.IsListFile = true;
                                List<Models.Main.ListFile> listFiles = new List<Models.Main.ListFile>();
                                foreach (var filepath in files)
                                {
                                    if (!string.IsNullOrEmpty(filepath))
                                    {
                                        var namefile = filepath.Split('/').Last(); ;
                                        listFiles.Add(new Models.Main.ListFile { path = filepath, name = namefile });
                                    }
                                }
                                item.attachFileEntrys = listFiles;
                            }
                        }
                        // A new list instance is assigned, so SetProperty sees a changed reference
                        // and raises the change.
                        Device.BeginInvokeOnMainThread(() => QuyTrinhs = new List<Models.Main.App_ThongKe_GiaoViec_QuaTrinhByID_Result>(result));
                    }
                });
            }
            catch (Exception)
            {
                // A failure in the record request clears both flags before calling Debugger.Break.
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}

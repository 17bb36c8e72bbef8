/*
 * Base view model for the module's pages. It keeps the navigation service and a set of bindable
 * flags, and offers two shared navigation helpers. Title, IsLoading, IsLoadingInit and IsHaveData
 * go through SetProperty, so bindings see their changes; IsPhanTrang and IsBusy are plain
 * protected properties. OnNavigationFileViewerAlfresco uses GetTypeMimeAndCheckImageType to send
 * images and mp4 video to popups, and every other file to OpenFileManager behind a loading dialog.
 * OnNavigationCallChat first asks CheckGroupCongViec for the chat group and navigates to
 * ChatCongViecViewModel only when one comes back.
 */
using System;
using System.Threading.Tasks;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Acr.UserDialogs;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PopupPages;
using Rg.Plugins.Popup.Services;
using ShareXayDung.Models;
using Newtonsoft.Json;
using JalleVia;
using JalleVia.Models.Chats.Lichsu;
using System.Linq;
using JalleVia.ViewModels.Chats;
using JalleVia.HttpConnect;
using System.Collections.Generic;
using Xamarin.Forms;

namespace QLXayDungModule
{
    public class MainViewModelBase : AbstractViewModel
    {

        #region protected
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// Assigned only in the constructor; derived view models can read it but cannot replace it.
        /// </summary>
        protected INavigationService NavigationService { get; private set; }

        /// <summary>
        /// Plain auto-properties: changing them raises no property-changed notification, so
        /// bindings will not follow them.
        /// </summary>
        protected bool IsPhanTrang { get; set; }
        protected bool IsBusy { get; set; }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                SetProperty(ref _isLoading, value);
            }
        }


        private bool _isLoadingInit;
        /// <summary>
        /// Check True là Loading init, False là đã hiển thị được Listview or ToList
        /// </summary>
        public bool IsLoadingInit
        {
            get { return _isLoadingInit; }
            set
            {
                SetProperty(ref _isLoadingInit, value);
            }
        }

        /// <summary>
        /// Starts true so the no-data image stays hidden until a load sets it to false.
        /// </summary>
        private bool _isHaveData = true;

        /// <summary>
        /// Check True là có dữ liệu, False hiển thị hình noData
        /// </summary>
        public bool IsHaveData
        {
            get { return _isHaveData; }
            set
            {
                SetProperty(ref _isHaveData, value);
            }
        }

        #endregion

        public MainViewModelBase(INavigationService NavigationService)
        {
            this.NavigationService = NavigationService;
        }

        /// <summary>
        /// Completes at once by default; a derived page overrides it to react to navigation.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            return Task.CompletedTask;
        }

        public override void Destroy()
        {

        }


        /// <summary>
        /// Picks a viewer from the file extension; isLocal is forwarded unchanged to both popups.
        /// </summary>
        public async Task OnNavigationFileViewerAlfresco(string urlFile, bool isLocal = false)
        {
            var isMedia = false;
            var getTypeMimeOfAlfresco = GetTypeMimeAndCheckImageType(urlFile, out isMedia);

            // Media here means jpg, jpeg, png or mp4. Anything else, including mp3 and unknown
            // extensions, takes the document branch.
            if (isMedia == true)
            {
                var param = new NavigationParameters();
                param.Add("ImgURL", urlFile);
                param.Add("Pos", 0);

                if (isLocal == true)
                {
                    param.Add("IsLocal", 1);
                }



                // Among media files only mp4 gets a non-empty type. So "photo.PNG" gives type ""
                // and opens the image popup, while "clip.mp4" gives "video/mp4" and opens the
                // video popup.
                if (getTypeMimeOfAlfresco.Contains("video/mp4") == true)
                {
                    await PopupNavigation.Instance.PushAsync(new VideoAlfrescoPopup(NavigationService, urlFile, isLocal), true);
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new ImageAlfrescoPopup(NavigationService, urlFile, isLocal), true);
                }
            }
            else
            {
                // The finally block hides the loading dialog even when opening the document
                // throws; the exception still reaches the caller.
                var userDialog = ServiceLocator.Instance.Resolve<IConfigUserDialog>();
                userDialog.ShowLoading();
                try
                {
                    // The last '/' segment is used as the file name, e.g. ".../docs/report.pdf"
                    // gives "report.pdf".
                    var lastChar = urlFile.Split('/').Last();
                    await OpenFileManager.OpenDocumentAlfresco(lastChar, urlFile);
                }
                finally
                {
                    userDialog.HideLoading();
                }
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, and a null group does nothing, so the caller gets no
        /// signal either way.
        /// </summary>
        public async Task OnNavigationCallChat(IConfigData configData, IConfigUtils configUtils, string groupName, string groupCode, long ID)
        {
            try
            {

                var infoGroup = await CheckGroupCongViec(groupName, groupCode, ID, configData.GetUserID(), configData.GetDonViID());
                if (infoGroup != null)
                {
                    var param1 = new NavigationParameters();
                    var lichSuModel = new LichSuModel();
                    lichSuModel.groupCode = infoGroup.groupCode;
                    lichSuModel.groupId = infoGroup.groupId;
                    // The display name is derived from the group code through configUtils, not
                    // taken from the reply's groupName.
                    lichSuModel.FullName = configUtils.GetNameGroupCongViec(infoGroup.groupCode);
                    lichSuModel.groupName = infoGroup.groupName;
                    lichSuModel.FlagIDGroup = ID; // ID Giấy phép XD/ Sự cố
                    param1.Add("infoGroup", lichSuModel);
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param1);
                }


            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ChatCongViecViewModel", "OnNavigationCallChat");
            }


        }

        /// <summary>
        /// Matches the text after the last '.', lowercased; a string with no dot is matched whole.
        /// An unknown extension returns "" with isMedia false.
        /// </summary>
        public string GetTypeMimeAndCheckImageType(string str, out bool isMedia)
        {
            string type = "";
            isMedia = false;
            switch (str.Split('.').Last().ToLower())
            {
                case "jpg":
                    isMedia = true;
                    break;
                case "jpeg":
                    isMedia = true;
                    break;
                case "png":
                    isMedia = true;
                    break;
                case "docx":
                    type = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                    break;
                case "xml":
                    type = "application/xml";
                    break;
                case "pdf":
                    type = "application/pdf";
                    break;
                case "doc":
                    type = "application/msword";
                    break;
                case "xlsx":
                    type = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    break;
                case "xlsb":
                    type = "application/vnd.ms-excel.sheet.binary.macroenabled.12";
                    break;
                case "xltx":
                    type = "application/vnd.openxmlformats-officedocument.spreadsheetml.template";
                    break;
                case "ppt":
                    type = "application/vnd.ms-powerpoint";
                    break;
                case "xls":
                    type = "application/vnd.ms-excel";
                    break;
                case "txt":
                    type = "text/plain";
                    break;
                case "mp3":
                    type = "audio/mp3";
                    break;

                // The only case that sets both outputs: mp4 counts as media and also carries the
                // MIME type the caller checks to choose the video popup.
                case "mp4":
                    isMedia = true;
                    type = "video/mp4";
                    break;
                default:
                    break;
            }

            return type;
        }


        /// <summary>
        /// Every value is sent as a string. Returns null when the reply is empty or the literal
        /// text "null", or when the request or deserialization throws, so callers must treat null
        /// as no group.
        /// </summary>
        public async Task<resultDanhSachNhom> CheckGroupCongViec(string groupName, string groupCode, long ID, long userid, long donviid)
        {
            try
            {
                Dictionary<string, object> dics = new Dictionary<string, object>();
                dics.Add("userID", userid.ToString());
                dics.Add("donviID", donviid.ToString());
                dics.Add("groupName", groupName);
                dics.Add("groupCode", groupCode);
                dics.Add("ID", ID.ToString());
                var httpService = ServiceLocator.Instance.Resolve<IHttpService>();
                var strUrl = "https://service.example/app/ServiceAPI_new/api/Chat_CheckGroupCongViec";
                var resultApi = await httpService.PostAsync(strUrl, dics);
                if (!string.IsNullOrEmpty(resultApi.Content) && resultApi.Content != "null")
                {
                    var result = JsonConvert.DeserializeObject<resultDanhSachNhom>(resultApi.Content);
                    return result;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

    }
}

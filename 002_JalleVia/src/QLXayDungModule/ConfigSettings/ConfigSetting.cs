/*
 * Serves one module's settings, dialogs, media, HTTP and file helpers by forwarding each call to
 * another service. The constructor resolves three services from ServiceLocator once and keeps
 * them. The user-data getters read appSettings, the dialog, media, permission and conversion
 * helpers call common, and the HTTP and upload methods pass their arguments unchanged to
 * httpService. Platform helpers are fetched from DependencyService on every call instead.
 * Construction needs ServiceLocator to already hold ICommon, IAppSettings and IHttpService,
 * because every instance method except the DependencyService ones goes through those fields.
 */
using Acr.UserDialogs;
using JalleVia;
using JalleVia.CustomRenderers;
using JalleVia.Dependencys;
using JalleVia.HttpConnect;
using JalleVia.Interfaces;
using JalleVia.ViewModels.MenuLeft;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Xamarin.Essentials.Permissions;
using Xamarin.Forms;

namespace QLXayDungModule.ConfigSettings
{
    /// <summary>
    /// One object meets all eight config interfaces, so any of them can be handed out as the same
    /// instance.
    /// </summary>
    internal class ConfigSetting : IConfigData, IConfigUserDialog, IConfigCommon, IConfigMedia, IConfigHttpService, IConfigUtils, IConfigPermission, IConfigFileManager
    {
        /// <summary>
        /// These are public const values, so C# copies them into every assembly that uses them;
        /// changing one means rebuilding those callers too.
        /// </summary>
        public const string Url_Api_QLXayDung = "https://portal.example/app/Service_QLXD";
        public const string Url_Api = "https://portal.example/app/ServiceAPI_new";
        public const string Url_Web = "https://portal.example/app/SourceWeb/";
        public const string MaQuanHuyen = "785";
        public const string TenQuanHuyen = "Huyện Mẫu";
        public const string Url_Alfresco = "https://portal.example/app/Service_QLXD/api/UploadFileAlfrescoFTP";
        public ConfigSetting()
        {
            // The three services are resolved once here and reused for the object's whole life; a
            // later change to the ServiceLocator registrations does not reach an existing
            // instance.
            this.common = ServiceLocator.Instance.Resolve<JalleVia.Commons.ICommon>();
            this.appSettings = ServiceLocator.Instance.Resolve<JalleVia.Commons.Settings.IAppSettings>();
            this.httpService = ServiceLocator.Instance.Resolve<IHttpService>();
        }


        /// <summary>
        /// It is static and asks DependencyService on each call, so it works without a
        /// ConfigSetting and without the ServiceLocator services.
        /// </summary>
        public static int GetHeightStatusBar()
        {
            return DependencyService.Get<JalleVia.Interfaces.IDeviceInfo>().StatusBarGetHeight();
        }

        /// <summary>
        /// The getters below keep no copy and read appSettings at call time, so each result is
        /// whatever that service holds at that moment.
        /// </summary>
        public string GetUserName()
        {
            return appSettings.UserName;
        }
        public string GetFullName()
        {
            return appSettings.FullName;
        }
        public int GetDonViID()
        {
            return appSettings.DonViID;
        }

        public int GetUserID()
        {
            return appSettings.UserID;
        }

        public string GetMaPhuongXa()
        {
            return appSettings.MaPhuongXa;
        }

        public string GetMaDonVi()
        {
            return appSettings.MaDonViQLXD;
        }

        public int GetQuanHuyenID()
        {
            return appSettings.QuanHuyenID;
        }

        public int GetPhuongXaID()
        {
            return appSettings.PhuongXaID;
        }

        public string GetRoleNameXayDung()
        {
            return appSettings.RoleNameXayDung;
        }

        public int GetPhongBanID()
        {
            return appSettings.PhongBanID;
        }
        public string GetMaLienThong()
        {
            return null;
        }


        public string GetTenChucVu()
        {
            return appSettings.TenChucVu;
        }
        public string GetTenPhuongXa()
        {
            throw new NotSupportedException();
        }

        public string GetRoleNameScreens()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both null and "" fall back to the fixed default text. A message of only spaces is not
        /// empty, so it is shown as given.
        /// </summary>
        public void ShowLoading(string message, MaskType mask)
        {
            if (String.IsNullOrEmpty(message))
            {
                common.ShowLoading("Đang tải dữ liệu", mask);
            }
            else
            {
                common.ShowLoading(message, mask);
            }
        }
        public void HideLoading()
        {
            common.HideLoading();
        }
        public void Alert(string title, string message, string cancelText)
        {
            common.Alert(title, message, cancelText);
        }
        /// <summary>
        /// Subclasses can read these services, but only the constructor assigns them.
        /// </summary>
        protected JalleVia.Commons.ICommon common { get; private set; }
        protected JalleVia.Commons.Settings.IAppSettings appSettings { get; private set; }
        protected IHttpService httpService { get; private set; }

        public List<string> SplitStringToListFile(string strFile, string[] arrSplit, string urlSub)
        {
            return common.SplitStringToListFile(strFile, arrSplit, urlSub);
        }
      
        /// <summary>
        /// Maps this module's toast style onto StyleToast; any value not listed, DEFAULT included,
        /// becomes StyleToast.DEFAULT. For example, FAIL becomes StyleToast.FAIL and is shown
        /// through ToastScroll. Every style gets the same fixed background string.
        /// </summary>
        public void Toast(string message, int time, int viTri, StyleMessageToast style)
        {
            StyleToast styleToast;
            switch(style)
            {
                case StyleMessageToast.SUCCESS:
                    styleToast = StyleToast.SUCCESS;
                    break;
                case StyleMessageToast.FAIL:
                    styleToast = StyleToast.FAIL;
                    break;
                case StyleMessageToast.WARNING:
                    styleToast = StyleToast.WARNING;
                    break;
                default:
                    styleToast = StyleToast.DEFAULT;
                    break;
            }
            common.ToastScroll(message, time, viTri, styleToast, "#00C853");
        }

        /// <summary>
        /// A toast for the usual two seconds at the usual place (3), as most callers give it.
        /// </summary>
        public void Toast(string message, StyleMessageToast style = StyleMessageToast.DEFAULT)
        {
            // With the default argument, Toast("Saved") becomes Toast("Saved", 2000, 3, DEFAULT),
            // which reaches the switch's default case.
            Toast(message, 2000, 3, style);
        }


        public async Task<string> ActionSheet(string title, string cancelText, string detrustion, string[] buttons)
        {

            return await common.ActionSheet(title, cancelText, detrustion, buttons);
        }

        /// <summary>
        /// Unlike the overload above, this goes to common.Toast rather than ToastScroll and passes
        /// the caller's style string and background through without any mapping.
        /// </summary>
        public void Toast(string message, int time, int viTri, string style, string background)
        {
             common.Toast(message, time, viTri, style, background);
        }

        public async Task<bool> Confirm(string title, string message, string okText, string cancelText)
        {
            return await common.Confirm(title, message, okText, cancelText);
        }

        public async Task<MediaFile> TakePhoto()
        {
           return await common.TakePhoto();
        }

        public async Task<MediaFile> TakeVideo()
        {
            return await common.TakeVideo();
        }

        public async Task<MediaFile> PickPhoto()
        {
            return await common.PickPhoto();
        }

        /// <summary>
        /// Returns httpService's task without awaiting it. When urlApi and headers are null, they
        /// are passed on as null, so httpService decides what that means.
        /// </summary>
        public Task<string> CallHttpGetApi(string subURL, string urlApi = null, Headers headers = null)
        {
            return httpService.CallHttpGetApi(subURL, urlApi, headers);
        }

        public Task<string> CallHttpPostApi(string subURL, Dictionary<string, object> dict, string urlApi = null, Headers headers = null)
        {
            return httpService.CallHttpPostApi(subURL, dict, urlApi, headers);
        }

        /// <summary>
        /// Note the argument order: this takes the file name before the URL, but the
        /// PostUploadFileAsync overloads take the URL first.
        /// </summary>
        public Task<string> PostUploadFileByteAsync(string Filename, string url, byte[] oo)
        {
            return httpService.PostUploadFileByteAsync(Filename, url, oo);
        }

        public Task<string> PostUploadFileAsync(string url, string fileName, string path, IDictionary<string, string> keyValuePairs = null)
        {
            return httpService.PostUploadFileAsync(url, fileName, path, keyValuePairs);
        }

        /// <summary>
        /// This overload sends bytes already in memory, while the one above is given a path.
        /// </summary>
        public Task<string> PostUploadFileAsync(string url, string fileName, byte[] b, IDictionary<string, string> keyValuePairs = null)
        {
            return httpService.PostUploadFileAsync(url, fileName, b, keyValuePairs);
        }

        /// <summary>
        /// T must derive from Xamarin.Essentials BasePermission. The result of common's
        /// check-and-request is passed back as is.
        /// </summary>
        public async Task<bool> CheckAndRequestPermissionAsync<T>(T permission) where T : BasePermission
        {
            return await common.CheckAndRequestPermissionAsync<T>(permission);
        }

        /// <summary>
        /// Xamarin.Forms DependencyService.Get returns null when no platform implementation is
        /// registered, so callers of these getters may receive null.
        /// </summary>
        public ISavePhotosToAlbum GetSavePhotosToAlbum()
        {
            return DependencyService.Get<ISavePhotosToAlbum>();
        }

        public IKeyboardHelper GetkeyboardHelper()
        {
            return DependencyService.Get<IKeyboardHelper>();
        }

        public ImageSource GetImageByTypeFile(string typeFile, out bool isimage)
        {
           return common.GetImageByTypeFile(typeFile, out isimage);
        }

        public string GetNameGroupCongViec(string groupCode)
        {
            return common.GetNameGroupCongViec(groupCode);
        }

        public string RemoveUnicode(string text)
        {
            return common.RemoveUnicode(text);
        }

        public ISettingPrompt GetSettingPrompt()
        {
            return DependencyService.Get<ISettingPrompt>();
        }

        public IThumbnailVideo GetThumbnailVideo()
        {
            return DependencyService.Get<IThumbnailVideo>();
        }

        public IDependency GetDependency()
        {
            return DependencyService.Get<IDependency>();
        }

        public string GetTypeMime(string str)
        {
          return common.GetTypeMime(str);
        }

        public void SetPresented()
        {
            // This only ever sets the static flag to true; nothing in this class sets it back.
            MasterDetailPageViewModel.SetIsPresented(true);
        }

        public string GetPathFileBase64(string tenfile, string fileid)
        {
            return common.GetPathFileBase64(tenfile, fileid);
        }

        public string ConvertURLToBase64(string url)
        {
            return common.ConvertURLToBase64(url);
        }

        public void ShowDocumentFile(string filepath)
        {
          // The viewer is looked up again on each call, and the path goes straight to the platform
          // implementation.
          DependencyService.Get<IDocumentViewer>().ShowDocumentFile(filepath);
        }

        public string DocumentDirectoryPath()
        {
            // This builds a new Dependency directly rather than going through DependencyService,
            // then asks it for the path of the folder named fileQLVPXD.
            var s = new Dependency();
            return s.CreateDirectory().DirectoryPath("fileQLVPXD");
        }

        public Task<string> DownloadFileAlfresco(string fileName, string fileUrl, string urlAPI = null)
        {
           throw new NotSupportedException();
        }
    }
}

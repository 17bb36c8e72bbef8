/*
 * Gathers app-wide helpers behind ICommon and IStringProblems, and the assembly attribute
 * registers the class with the Xamarin.Forms DependencyService. Photo, video and file picking
 * first go through CheckPermissionStatusAsync on Android, or through CrossMedia capability checks
 * elsewhere, and return the file or null. Opening a document builds a cache path with GetPathFile
 * or PathFile, both kept inside their folder by CombineWithinFolder. When the file is missing it
 * downloads Base64 content, writes the decoded bytes and passes the path to the platform document
 * viewer, with ShowLoading and HideLoading around the work. The other methods build chat history
 * lists from a Realm store, map group and file codes to labels and icons, check input strings and
 * report connectivity.
 */
using Acr.UserDialogs;
using JalleVia.Commons;
using JalleVia.Dependencys;
using JalleVia.HttpConnect;
using JalleVia.Interfaces;
using JalleVia.Models.Chats;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Media;
using JalleVia.Models.Realm_data;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Realms;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Dependency(typeof(Common))]
namespace JalleVia.Commons
{
    /// <summary>
    /// Most public methods catch their own exceptions and return null, false or an empty string, so
    /// callers must check results rather than rely on exceptions.
    /// </summary>
    public class Common: ICommon, IStringProblems
    {
        /// <summary>
        /// Source of platform services (directories, document viewer, video compression); a new
        /// instance is created for each Common.
        /// </summary>
        IDependency _dependency = new Dependency();
        /// <summary>
        /// Culture used by TimeAgo to parse stored date strings, so day/month order and separators
        /// follow vi-VN rules rather than the device culture.
        /// </summary>
        CultureInfo cul = CultureInfo.GetCultureInfo("vi-VN");
        /// <summary>
        /// Static, so every Common instance shares one tracked loading dialog; the two-argument
        /// ShowLoading sets it and HideLoading clears it back to null.
        /// </summary>
        public static IProgressDialog LoadingDialog;
        /// <summary>
        /// Any string that double.TryParse accepts under the current culture counts as a phone
        /// number, so "0901234567" and also "12.5" return true, while letters or inner spaces
        /// return false.
        /// </summary>
        public bool IsPhoneNumber(string number)
        {
            try
            {
                double phone;
                return double.TryParse(number, out phone);
            }
            catch (Exception)
            {
                return false;              
            }
        }
        public bool IsValidEmail(string email)
        {
            try
            {
                var regex = @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$";
                var match = Regex.Match(email, regex);
                return (match.Success);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Picks a label height for a "show more" area: empty text gives 0, long text gives 52 and
        /// anything else gives 32. "Long" means over 200 characters on a phone and over 300 on a
        /// tablet, so 250 characters give 52 on a phone but 32 on a tablet; other idioms (desktop,
        /// TV) always get 32 for non-empty text.
        /// </summary>
        public int GetHeightXemThem(string text)
        {
            var Deviceidom = Device.Idiom;
            int heightLable = 0;
            if (text.Length == 0)
                heightLable = 0;
            else if (Deviceidom == TargetIdiom.Phone && text.Length > 200)
                heightLable = 52;
            else if (Deviceidom == TargetIdiom.Tablet && text.Length > 300)
                heightLable = 52;
            else
                heightLable = 32;
            return heightLable;
        }
        /// <summary>
        /// Removes every "~", so "~/img/a.png" becomes "/img/a.png"; null or empty input returns
        /// null rather than an empty string.
        /// </summary>
        public string ReplaceImg(string url)
        {
            if (!string.IsNullOrEmpty(url))
                return url.Replace("~", "");
            return null;
        }
        /// <summary>
        /// Used to build accent-free lowercase search keys. FormD normalization splits accented
        /// letters into a base letter plus combining marks, and the regex removes the marks; đ/Đ
        /// have no decomposition, so they are replaced explicitly. For example "Đà Nẵng" becomes
        /// "Đa Nang" after mark removal, then "Da Nang", then "da nang". Null text throws.
        /// </summary>
        public string RemoveUnicode(string text)
        {
            var regex = new Regex(@"\p{IsCombiningDiacriticalMarks}+");
            var normalizedString = text.Normalize(NormalizationForm.FormD);

            return regex.Replace(normalizedString, string.Empty)
                .Replace('đ', 'd')
                .Replace('Đ', 'D')
                .ToLower();
        }
        /// <summary>
        /// Maps a lowercase file extension without the dot to a MIME type by exact comparison, so
        /// "PDF" or ".pdf" fall through to the empty string, as does any extension not listed.
        /// </summary>
        public string GetTypeMime(string str)
        {
            string result = "";
            if (str == "docx")
            {
                result = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
            }
            if (str == "xml")
            {
                result = "application/xml";
            }
            if (str == "pdf")
            {
                result = "application/pdf";
            }
            if (str == "doc")
            {
                result = "application/msword";
            }
            if (str == "xlsx")
            {
                result = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
            if (str == "xlsb")
            {
                result = "application/vnd.ms-excel.sheet.binary.macroenabled.12";
            }
            if (str == "xltx")
            {
                result = "application/vnd.openxmlformats-officedocument.spreadsheetml.template";
            }
            if (str == "ppt")
            {
                result = "application/vnd.ms-powerpoint";
            }
            if (str == "xls")
            {
                result = "application/vnd.ms-excel";
            }
            if (str == "txt")
            {
                result = "text/plain";
            }
            if (str == "mp3")
            {
                result = "audio/mp3";
            }
            if (str == "mp4")
            {
                result = "video/mp4";
            }
            return result;
        }
        /// <summary>
        /// Uses ASCII, so characters outside 0–127 are encoded as '?' and do not survive a round
        /// trip through DecodeFrom64.
        /// </summary>
        public string EncodeTo64(string toEncode)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(toEncode));
        }
        /// <summary>
        /// Throws FormatException on input that is not valid Base64; callers get no null fallback
        /// here.
        /// </summary>
        public string DecodeFrom64(string encodedData)
        {
            var encoded_bytes = System.Convert.FromBase64String(encodedData);
            return System.Text.Encoding.ASCII.GetString(encoded_bytes);
        }
        /// <summary>
        /// Returns null when the permission check fails, when the camera is unavailable on
        /// non-Android platforms, when the user cancels, or on any exception. The file name carries
        /// a millisecond timestamp so repeated shots do not overwrite each other; quality 20
        /// compresses the JPEG heavily while keeping full resolution.
        /// </summary>
        public async Task<MediaFile> TakePhoto()
        {
            try
            {
                // On Android, permission goes through the app's own dialog flow; other platforms
                // only initialise the media plugin and check capabilities.
                if (Device.RuntimePlatform == "Android")//if android platform
                {
                    var checkPermission = await CheckPermissionStatusAsync(Interfaces.Permission.Camera);
                    if (!checkPermission)
                        return null;
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        return null;

                }
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                {
                    Directory = "VPTT",
                    Name = "Photo_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg",
                    CompressionQuality = 20,
                    SaveToAlbum = true,
                    PhotoSize = PhotoSize.Full,
                    DefaultCamera = CameraDevice.Rear
                });
                if (file != null)
                {
                    return file;
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Same gating as TakePhoto but checks the Photos permission; the picked image is
        /// downscaled to PhotoSize.Medium and compressed at quality 20.
        /// </summary>
        public async Task<MediaFile> PickPhoto()
        {
            try
            {
                if (Device.RuntimePlatform == "Android")//if android platform
                {
                    var checkPermission = await CheckPermissionStatusAsync(Interfaces.Permission.Photos);
                    if (!checkPermission)
                        return null;
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                        return null;
                }

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions()
                {
                    CompressionQuality = 20,
                    PhotoSize = PhotoSize.Medium,

                });
                if (file != null)
                {
                    return file;
                }
                return null;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return null;
            }
        }


        /// <summary>
        /// After the same Photos permission gate, delegates to the app's multi-picker service
        /// (false is passed through unchanged). An empty selection and any exception both return
        /// null, never an empty list.
        /// </summary>
        public async Task<IList<MediaFile_Custom>> SelectMultiFile(string loaiFile, long maxSize)
        {
            try
            {
                if (Device.RuntimePlatform == "Android")//if android platform
                {
                    var checkPermission = await CheckPermissionStatusAsync(Interfaces.Permission.Photos);
                    if (!checkPermission)
                        return null;
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                        return null;
                }

                var file = await App._dependency.MultiMediaPickerService().PickPhotosAsync(false);
                if (file != null && file.Count > 0)
                {
                    return file;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Records up to a requested 10 seconds from the rear camera. On non-Android platforms a
        /// missing camera or lack of video support shows an alert and returns null.
        /// </summary>
        public async Task<MediaFile> TakeVideo()
        {
            try
            {
                if (Device.RuntimePlatform == "Android")//if android platform
                {
                    // The permission result is awaited but not tested here, so the code goes on to
                    // TakeVideoAsync whatever the outcome.
                    await CheckPermissionStatusAsync(Interfaces.Permission.Camera).ConfigureAwait(true);
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                    {
                        await Application.Current.MainPage.DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                        return null;
                    }
                }
                var file = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions()
                {
                    Name = "Video_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".mp4",
                    DesiredLength = new TimeSpan(0, 0, 0, 10, 0),
                    DefaultCamera = CameraDevice.Rear
                });
                if (file != null)
                {
                    return file;
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Requires the Phone permission; returns null when CheckPermissionStatusAsync reports
        /// false, otherwise whatever the platform IDevice service returns as the identifier.
        /// </summary>
        public async Task<string> GetImei()
        {
            var checkPermission = await CheckPermissionStatusAsync(Interfaces.Permission.Phone);
            if (!checkPermission)
                return null;
            return await DependencyService.Get<JalleVia.Interfaces.IDevice>().GetIdentifier();
        }

        /// <summary>
        /// Returns the output argument after the platform call finishes; null comes back only when
        /// the call throws. When the platform service resolves to null, ?. skips compression and
        /// output is still returned.
        /// </summary>
        public string CompressVideo(string input, string output = "")
        {
            try
            {
                _dependency.MobileFeature()?.CompressVideo(input, output);
                return output;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads exactly ContentLength bytes from the response. A response without a length reports
        /// -1, which makes ReadBytes throw; that, and any network error, yields null.
        /// </summary>
        private byte[] GetImg(string url)
        {
            Stream stream = null;
            byte[] buf;
            try
            {
                WebProxy myProxy = new WebProxy();
                HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse();
                stream = response.GetResponseStream();
                using (BinaryReader br = new BinaryReader(stream))
                {
                    int len = (int)(response.ContentLength);
                    buf = br.ReadBytes(len);
                    br.Close();
                }
                stream.Close();
                response.Close();
            }
            catch (Exception)
            {
                buf = null;
            }
            return (buf);
        }

        /// <summary>
        /// "profile.png", null and empty input are returned unchanged so default avatars are not
        /// fetched; otherwise the downloaded bytes are Base64-encoded, or null comes back when the
        /// download failed.
        /// </summary>
        public string ConvertURLToBase64(string url)
        {
            try
            {
                if (url == "profile.png" || string.IsNullOrEmpty(url))
                    return url;
                StringBuilder _sb = new StringBuilder();
                Byte[] _byte = GetImg(url);
                if (_byte != null)
                {
                    _sb.Append(Convert.ToBase64String(_byte, 0, _byte.Length));
                    if (_sb != null)
                        return string.Format(_sb.ToString());
                    return null;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the whole file into memory; a missing path throws to the caller.
        /// </summary>
        public string ImageToBase64(string path)
        {
            return Convert.ToBase64String(System.IO.File.ReadAllBytes(path));
        }



        /// <summary>
        /// Only fileid forms the file name, placed under the platform "DCIM" directory, which is
        /// created when absent. Returns null on any failure, including a name that would leave the
        /// folder.
        /// </summary>
        public string GetPathFileBase64(string tenfile, string fileid)
        {
            try
            {
                string documentsPath = _dependency.CreateDirectory().DirectoryPath("DCIM");
                if (!System.IO.Directory.Exists(documentsPath))
                    System.IO.Directory.CreateDirectory(documentsPath);
                var filedir = fileid;
                return CombineWithinFolder(documentsPath, filedir);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves a name inside the platform picture directory "filedata", creating the folder on
        /// first use. Returns null instead of throwing, so callers that go on to use the path fail
        /// later in their own catch blocks.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                string documentsPath = _dependency.CreateDirectory().PictureDirectoryPath("filedata");
                if (!System.IO.Directory.Exists(documentsPath))
                    System.IO.Directory.CreateDirectory(documentsPath);
                return CombineWithinFolder(documentsPath, filename);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Guards against names that step outside basePath. Both paths are made absolute and the
        /// base gets exactly one trailing separator, so the prefix test cannot be fooled by a
        /// sibling folder. For example base "/data/filedata" and name "../x" resolve to "/data/x",
        /// which does not start with "/data/filedata/" and throws; "sub/a.pdf" passes and the
        /// unnormalised combined path is returned.
        /// </summary>
        private static string CombineWithinFolder(string basePath, string fileName)
        {
            var combined = Path.Combine(basePath, fileName);
            var baseFull = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(combined);
            if (!full.StartsWith(baseFull, StringComparison.Ordinal))
                throw new UnauthorizedAccessException("Path is outside the target folder.");
            return combined;
        }

        /// <summary>
        /// async void: callers cannot await it, and exceptions other than those caught here are not
        /// reported to them. The local file is named loai + "_" + tenfile, so an earlier download
        /// with the same type and name is opened from disk without fetching again.
        /// </summary>
        public async void OpenFileDocument(string tenfile, string fileid, string url, string loai, bool isLinkOnline)
        {
            try
            {
                // The one-argument ShowLoading overload is chosen here, which drives the library's
                // global loading indicator rather than LoadingDialog; HideLoading clears both.
                ShowLoading("Đang tải tập tin");
                string name = loai + "_" + tenfile;
                var filedir = GetPathFile(name);
                if (!File.Exists(filedir))
                {
                    string _file = "";
                    // Source selection: a direct link is fetched and encoded locally, otherwise
                    // loai picks the matching server download call, with the generic URL download
                    // as the fallback.
                    if (isLinkOnline)
                        _file = ConvertURLToBase64(url);
                    else if (loai == "NhiemVu")
                        _file = await App._connectAPI.DownloadFileBase64_Alfresco(tenfile, fileid);
                    else if (loai == "VB_CD")
                        _file = await App._connectAPI.DownloadFileBase64_ChiDao(tenfile, fileid);
                    else if (loai == "TK_VB")
                        _file = await App._connectAPI.DownloadFileBase64_VanBan(fileid);
                    else
                        _file = await App._connectAPI.DownloadFileBase64(url);
                    // The literal text "null" is treated as a failed download as well, alongside
                    // null and empty.
                    if (!string.IsNullOrEmpty(_file) && _file != "null")
                    {
                        File.WriteAllBytes(filedir, Convert.FromBase64String(_file));
                        _dependency.DocumentViewer()?.ShowDocumentFile(filedir);
                    }
                    else
                        Toast("Tải không thành công", 2000, 3);
                }
                else
                {
                    _dependency.DocumentViewer()?.ShowDocumentFile(filedir);
                }
                HideLoading();
            }
            catch (Exception)
            {
                Toast("Đường dẫn file Không tồn tại!", 2000, 3);
                HideLoading();
            }
        }

        /// <summary>
        /// Unlike OpenFileDocument, the caller supplies the Base64 content, and this method only
        /// writes it to the cache and returns the path. The name is loai + "_" + fileid + the
        /// extension of tenfile, for example tenfile "report.pdf", loai "VB", fileid "42" gives
        /// "VB_42.pdf". A tenfile without a dot makes Substring throw, which lands in the catch,
        /// shows a toast and returns null.
        /// </summary>
        public string PathFile(string tenfile, string fileid, string url, string loai, string base64)
        {
            try
            {
                string documentsPath = _dependency.OpenFileDirectory()?.DirectoryPath("filedataVelroVel");
                if (!System.IO.Directory.Exists(documentsPath))
                    System.IO.Directory.CreateDirectory(documentsPath);
                var ext = tenfile.Trim();
                var again = ext.Substring(ext.Trim().LastIndexOf("."), ext.Length - ext.LastIndexOf("."));
                var filedir = loai + "_" + fileid + again;
                var filedir2 = CombineWithinFolder(documentsPath, filedir);
                // A cached file is returned as is, even when base64 is empty; new content is
                // written only when nothing exists yet.
                if (!File.Exists(filedir2))
                {
                    if (!string.IsNullOrEmpty(base64) && base64 != "null")
                    {
                        File.WriteAllBytes(filedir2, Convert.FromBase64String(base64));
                        return filedir2;
                    }
                    else
                    {
                        Toast("Tải không thành công", 2000, 3);
                        return null;
                    }

                }
                else
                    return filedir2;
            }
            catch (Exception)
            {
                Toast("Mở file không thành công", 2000, 3);
                return null;
            }
        }

        /// <summary>
        /// Returns the text of the tapped button, or the cancel or destruction text when one of
        /// those is chosen.
        /// </summary>
        public async Task<string> ActionSheet(string title, string cancelText, string detrustion, string[] buttons)
        {
            var opt = await Application.Current.MainPage.DisplayActionSheet(title, cancelText, detrustion, buttons);

            return opt;
        }
        /// <summary>
        /// True only when the okText button is tapped.
        /// </summary>
        public async Task<bool> Confirm(string title, string message, string okText, string cancelText)
        {
            var result = await Application.Current.MainPage.DisplayAlert(title, message, okText, cancelText);
            return result;
        }

        public async Task ConfirmYes(string title, string message, string okText)
        {
            await UserDialogs.Instance.AlertAsync(
                message, title, okText
            ).ConfigureAwait(true);
        }

        /// <summary>
        /// The alert task is not awaited, so this returns at once, before the user dismisses the
        /// alert.
        /// </summary>
        public void Alert(string title, string message, string cancelText)
        {
            Application.Current.MainPage.DisplayAlert(title: title, message: message, cancel: cancelText);
        }


        /// <summary>
        /// Closes both loading mechanisms: the library's global indicator and the tracked
        /// LoadingDialog. When no dialog is tracked, a hidden one is created so Hide can be called
        /// on a non-null instance; the field is reset to null at the end so the next two-argument
        /// ShowLoading can create a fresh dialog.
        /// </summary>
        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();

            if (LoadingDialog == null)
                LoadingDialog = UserDialogs.Instance.Loading(null, null, null, false);

            LoadingDialog.Hide();

            if (LoadingDialog != null && LoadingDialog.IsShowing)
                HideLoading();

            LoadingDialog = null;
        }

        /// <summary>
        /// A call with only a message binds to this overload, because the other one would need its
        /// default argument filled in; this one does not touch LoadingDialog.
        /// </summary>
        public void ShowLoading(string message)
        {
            UserDialogs.Instance.ShowLoading(message, MaskType.None);
        }

        /// <summary>
        /// Reached only when mask is passed explicitly; when a dialog is already tracked, the call
        /// does nothing, so nested calls do not stack dialogs.
        /// </summary>
        public void ShowLoading(string message, MaskType mask = MaskType.None)
        {
            if (LoadingDialog != null)
                return;
            LoadingDialog = UserDialogs.Instance.Loading(message: message, null, null, true, mask);
        }


        /// <summary>
        /// style and background act as switches rather than values: empty gives "success" with
        /// "#05c46b", and any non-empty text gives "warning" with "#242729". For example Toast(msg,
        /// 2000, 3, "x") shows a warning-styled toast with the dark background.
        /// </summary>
        public void Toast(string message, int time, int viTri, string style = "", string background = "")
        {
            style = string.IsNullOrEmpty(style) ? "success" : "warning";
            background = string.IsNullOrEmpty(background) ? "#05c46b" : "#242729";
            DependencyService.Get<JalleVia.Interfaces.IMessageToast>().ShowToast(message: message, time: time, viTri: viTri, style: style, background: background);
        }

        /// <summary>
        /// Reads a public property by name through reflection. If the property does not exist,
        /// GetProperty returns null and the call throws NullReferenceException to the caller.
        /// </summary>
        public  object GetValObjDy(object obj, string propertyName)
        {
            var any = obj.GetType().GetProperty(propertyName).GetValue(obj, null);
            if (any != null) return any;
            return null;
        }

        /// <summary>
        /// lstTokens is a comma-separated list, for example "t1,t2" becomes two registration ids.
        /// body is sent both as the visible notification text and as data.text, and key travels as
        /// data.flagGroup. Nothing is sent when the list is null or empty.
        /// </summary>
        public async void SendMessageFirebase(string lstTokens, string body, string title, string key)
        {
            if (!string.IsNullOrEmpty(lstTokens))
            {
                var _listToken = lstTokens?.Split(',');
                var objFirbase = new ClassFirebase();
                objFirbase.registration_ids = _listToken;
                objFirbase.notification = new objNotifis();
                objFirbase.notification.body = body;
                objFirbase.notification.title = title;
                objFirbase.notification.sound = "default";
                objFirbase.data = new objdata();
                objFirbase.data.text = body;
                objFirbase.data.flagGroup = key;
                await App._connectAPI.sendFirebase(objFirbase);
            }
        }

        /// <summary>
        /// A fixed list of document MIME types, built new on each call; the txt entry here differs
        /// in text from the "text/plain" that GetTypeMime returns for "txt".
        /// </summary>
        public string[] allowedTypeFile()
        {
            var listMimeType = new string[] {
                 "application/vnd.openxmlformats-officedocument.wordprocessingml.document" //docx
                , "application/xml" //xml
                ,"application/pdf" //pdf
                , "application/msword" //doc
                , "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" //xlsx
                , "application/vnd.ms-excel.sheet.binary.macroenabled.12" //xlsb
                , "application/vnd.openxmlformats-officedocument.spreadsheetml.template" //xltx
                ,"application/vnd.ms-powerpoint" //ppt
                , "application/vnd.ms-excel" //xls
                , "application/text/plain" //txt
            };
            return listMimeType;
        }
        /// <summary>
        /// Unlike the five-argument overload, this builds its own ConnectServices and viewer
        /// lookup, and names the file with a millisecond timestamp plus the URL's extension. The
        /// File.Exists check therefore almost never finds a cached copy, so every call downloads
        /// again.
        /// </summary>
        public async void  OpenFileDocument(string url, string loai, bool isLinkOnline)
        {
            var _dependency = DependencyService.Get<IDocumentViewer>();
            ConnectServices _connectAPI = new ConnectServices();
            try
            {
                ShowLoading("Đang tải tập tin");
                // Throws UriFormatException for a relative or malformed url, which the catch
                // reports as a missing file path.
                Uri ur = new Uri(url);
                string ext = Path.GetExtension(ur.AbsolutePath);
                string name = loai + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ext;
                var filedir = GetPathFile(name);
                if (!File.Exists(filedir))
                {
                    string _file = "";
                    if (isLinkOnline)
                        _file = ConvertURLToBase64(url);
                    else
                        _file = await _connectAPI.DownloadFileBase64(url);
                    if (!string.IsNullOrEmpty(_file) && _file != "null")
                    {
                        File.WriteAllBytes(filedir, Convert.FromBase64String(_file));
                        _dependency?.ShowDocumentFile(filedir);
                    }
                    else
                        Toast("Tải không thành công", 2000, 2);
                }
                else
                {
                    _dependency?.ShowDocumentFile(filedir);
                }
                HideLoading();
            }
            catch (Exception)
            {
                Toast("Đường dẫn file Không tồn tại!", 2000, 2);
                HideLoading();
            }            
        }

        /// <summary>
        /// Splits strFile on the given separators, or on "☺" when arrSplit is null, drops empty
        /// pieces and prefixes each with urlSub. For example "a.pdf☺☺b.doc" with urlSub "files/"
        /// gives ["files/a.pdf", "files/b.doc"]; null or empty strFile gives an empty list.
        /// </summary>
        public List<string> SplitStringToListFile(string strFile, string[] arrSplit, string urlSub)
        {
            List<string> listFile = new List<string>();
            if (!string.IsNullOrEmpty(strFile))
            {
                arrSplit = arrSplit ?? new[] { "☺" };
                string[] arrLink = strFile.Split(arrSplit, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in arrLink)
                {
                    string link = urlSub + item;
                    listFile.Add(link);
                }
            }
            return listFile;
        }

        /// <summary>
        /// Granted returns true. Denied shows a confirm dialog; declining returns false, while
        /// accepting opens app settings and then falls through to true without checking again.
        /// Unknown, Restricted or Disabled trigger a permission request and return true whatever
        /// the request's result, and any other status also ends at true.
        /// </summary>
        public async Task<bool> CheckPermissionStatusAsync(Permission permission)
        {
            IPermissions _dependency = DependencyService.Get<IPermissions>();
            var status = await _dependency.CheckPermissionStatusAsync(permission);
            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            else
            {
                if (status == PermissionStatus.Denied)
                {
                    var confirm = await Confirm("Quyền của ứng dụng", "Vui lòng bạn bật quyền cho ứng dụng!", "Đồng ý", "Đóng");
                    if (confirm)
                    {
                        _dependency.OpenAppSettings();
                    }
                    else
                        return false;
                }
                else if (status == PermissionStatus.Unknown || status == PermissionStatus.Restricted || status == PermissionStatus.Disabled)
                {
                    // Requested permission
                    await _dependency.RequestPermissionsAsync(new[] { permission });
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// The limit is inclusive: 30,000,000 bytes passes and 30,000,001 fails. A null array
        /// throws.
        /// </summary>
        public bool CheckFileSize(byte[] byteCount)
        {
            if (byteCount.Length > 30000000)
                return false;
            return true;
        }

        /// <summary>
        /// Codes are compared as strings, so "01" does not match "1"; unknown codes, including "2"
        /// and "6", give an empty name.
        /// </summary>
        public string GetNameGroupCongViec(string groupCode)
        {
            switch (groupCode)
            {
                case "1":
                    return "Trao đổi công việc";                    
                case "3":
                    return "Trao đổi hồ sơ";                    
                case "5":
                    return "Trao đổi vi phạm";
                case "12":
                    return "Trao đổi phản ánh hồ sơ";
                case "13":
                    return "Trao đổi khiếu nại tố cáo";
                case "14":
                    return "Trao đổi hồ sơ đất đai";
                case "15":
                    return "Trao đổi chỉ tiêu";
                case "16":
                    return "Trao đổi nhiệm vụ";
                case "17":
                    return "Trao đổi giao việc";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reply messages pack several parts separated by '☹'; GetMessageLast uses the third part
        /// as the display text. Null input returns null instead of throwing.
        /// </summary>
        public string[] CheckIsReply(string message)
        {
            return message?.Split('☹');
        }

        /// <summary>
        /// Code "2" is the one case that also looks at groupID, with -1 selecting a distinct icon;
        /// unknown codes return an empty string, leaving the caller to handle a missing image.
        /// </summary>
        public string GetIconGroup(string groupCode, long groupID)
        {
            switch (groupCode)
            {
                case "1":
                    return "congviec.png";
                case "2":
                    if (groupID == -1)
                        return "GroupAllUsers.png";
                    return "group.png";
                case "3":
                    return "hoso.png";
                case "5":
                    return "vptt.png";
                case "12":
                    return "ic_PhanAnhHoSo.png";
                case "13":
                    return "ic_KhieuNaiToCao.png";
                case "14":
                    return "ic_HoSoDatDai.png";
                case "15":
                    return "ic_PhanCongNhiemVu.png";
                case "16":
                    return "ChiTieuHuyenXa.png";
                case "17":
                    return "ic_giaoviec.png";
                default: return "";
            }
        }

        /// <summary>
        /// Maps the message's image flag to a preview title; "3" and any other value give an empty
        /// string, so the caller shows the message text instead.
        /// </summary>
        public string GetTitleByImgFlag(string typeFile)
        {
            switch (typeFile)
            {
                case "1":
                    return "Đã gửi 1 ảnh";
                case "2":
                    return "Đã gửi 1 video";
                case "4":
                    return "Đã gửi 1 tập tin";
                default:
                    return "";

            }
        }

        public string checkURL(string uriName)
        {
            string result = "";
            Uri uriResult;
            bool invalid = Uri.TryCreate(uriName, UriKind.Absolute, out uriResult)
          && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
            if (!invalid)
            {
                Regex regex = new Regex(@"^(www.|[a-zA-Z].)[a-zA-Z0-9\-\.]+\.(com|edu|gov|mil|net|org|biz|info|name|museum|us|ca|uk)(\:[0-9]+)*(/($|[a-zA-Z0-9\.\,\;\?\'\\\+&amp;%\$#\=~_\-]+))*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                if (regex.IsMatch(uriName))
                {
                    return "http://" + uriName;
                }
                else
                    return result;
            }
            return uriName;
        }

        /// <summary>
        /// Each band reports a single unit, truncated: up to 60 s gives "1 phút", 90 minutes gives
        /// timeSpan.Hours = 1 and so "1 giờ", exactly 30 days still gives "30 ngày", 45 days gives
        /// 45/30 = 1 month, and 400 days gives 1 year. A date in the future has a negative span and
        /// falls into the first band. Parse throws on text that vi-VN cannot read.
        /// </summary>
        public string TimeAgo(string  dateTime)
        {
            var date = DateTime.Parse(dateTime,cul);
            string result = string.Empty;
            var timeSpan = DateTime.Now.Subtract(date);
            if (timeSpan <= TimeSpan.FromSeconds(60))
            {
                result = "1 phút";
            }

            else if (timeSpan <= TimeSpan.FromMinutes(60))
            {
                result = string.Format("{0} phút", timeSpan.Minutes);
            }
            else if (timeSpan <= TimeSpan.FromHours(24))
            {
                result = string.Format("{0} giờ", timeSpan.Hours);
            }
            else if (timeSpan <= TimeSpan.FromDays(30))
            {
                result = string.Format("{0} ngày", timeSpan.Days);
            }
            else if (timeSpan <= TimeSpan.FromDays(365))
            {
                result = timeSpan.Days > 30 ? string.Format("{0} tháng", timeSpan.Days / 30) : "1 tháng";
            }
            else
            {
                result = timeSpan.Days > 365 ? string.Format("{0} năm", timeSpan.Days / 365) : "1 năm";
            }
            return result;
        }


        /// <summary>
        /// For a message that contains '☹' and splits into at least three parts, only the third
        /// part is shown; otherwise the message is returned unchanged. Null input makes the ?.
        /// comparison evaluate null != -1 as true, but CheckIsReply(null) returns null, so null
        /// comes back.
        /// </summary>
        private string GetMessageLast(string message)
        {
            try
            {
                if ((message?.IndexOf("☹") != -1))
                {
                    var _last = App._common.CheckIsReply(message);
                    if (_last != null && _last.Length > 2)
                        return _last[2];
                }
                return message;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                return "";
            }
        }
        /// <summary>
        /// Builds the chat history list, newest messageid first, from the locally stored groups. A
        /// search key is lowered and stripped of accents to match Metatitles, which assumes
        /// Metatitles is stored in the same accent-free lowercase form. Returns an empty list when
        /// nothing matches and null on any error.
        /// </summary>
        public List<LichSuModel> GetDataLocal(string keySearch, Realm _realm)
        {
            try
            {
                var listdata = new List<TinNhanGroup>();
                if (!string.IsNullOrEmpty(keySearch))
                {
                    var _keysearch = RemoveUnicode(keySearch.ToLower());
                    listdata = _realm.All<TinNhanGroup>().Where(x => x.Metatitles.Contains(_keysearch)).OrderByDescending(x => x.messageid)?.ToList();
                }
                else
                    listdata = _realm.All<TinNhanGroup>().OrderByDescending(x => x.messageid).ToList();
                var list = new List<LichSuModel>();
                if (listdata?.Count > 0)
                {
                    foreach (var item in listdata)
                    {
                        LichSuModel model = new LichSuModel
                        {
                            groupId = item.groupId,
                            messageid = item.messageid,
                            Avatar = item.Avatar,
                            createDate = item.createDate,
                            createdUserid = item.createdUserid,
                            donviID = item.donviID,
                            FlagIDGroup = item.FlagIDGroup,
                            FullName = (item.groupCode == "6") ? item.FullName : item.groupName,
                            getDate = App._common.TimeAgo(item.createDate),
                            groupCode = item.groupCode,
                            groupName = item.groupName,
                            imgFlag = item.imgFlag,
                            IsOnline = item.IsOnline,                           
                            message = GetMessageLast(item.message),
                            Metatitles = item.Metatitles,
                            NotExist = item.NotExist,
                            receiverid = item.receiverid,
                            senderid = item.senderid,
                            unReadCount = item.unReadCount

                        };
                        list.Add(model);
                    }
                }

                return list;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// The list is fully loaded and sorted by MessageID descending before Skip and Take run in
        /// memory. _pageIndex is an item offset, not a page number: offset 20 with pageSize 20
        /// returns the 21st to 40th newest messages of the group. Messages with empty text are
        /// excluded.
        /// </summary>
        public List<Messageobj_v2> GetDataLocal_Detail(int _pageIndex, int pageSize, long groupId, Realm _realm)
        {
            try
            {
                var list = _realm.All<Messageobj_v2>().Where(x => x.groupId == groupId && !string.IsNullOrEmpty(x.Message))?.OrderByDescending(x => x.MessageID).ToList()
                .Skip(_pageIndex)
                .Take(pageSize).ToList();
                return list;
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Takes the stored message with the lowest MessageID and returns its dateGet as
        /// yyyy-MM-dd, falling back to today's date when the store is empty; null is returned only
        /// on an exception.
        /// </summary>
        public string GetDateTime_Last(Realm _realm)
        {
            try
            {
                var data = _realm.All<Messageobj_v2>().OrderBy(x => x.MessageID)?.FirstOrDefault();
                if (data != null)
                    return data.dateGet.ToString("yyyy-MM-dd");
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Same flow as CheckPermissionStatusAsync but driven by a Xamarin.Essentials permission
        /// object. Only a declined settings prompt returns false; after a request the method
        /// returns true without rechecking the new status.
        /// </summary>
        public async Task<bool> CheckAndRequestPermissionAsync<T>(T permission) where T : Xamarin.Essentials.Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status == Xamarin.Essentials.PermissionStatus.Granted)
                return true;

            if (status == Xamarin.Essentials.PermissionStatus.Denied)
            {
                var confirm = await Confirm("Quyền của ứng dụng", "Vui lòng bạn bật quyền cho ứng dụng!", "Đồng ý", "Đóng");
                if (confirm)
                    DependencyService.Get<ISettingServices>().OpenAppSettings();
                else
                    return false;
            }
            else
                await permission.RequestAsync();
            return true;
        }

        /// <summary>
        /// Images (jpg, jpeg, png) return a null source with isimage set to true, so the caller
        /// shows the picture itself; every other type sets isimage to false and returns an icon,
        /// with "filenotfound.png" for unknown extensions. The comparison ignores case, but a null
        /// typeFile throws.
        /// </summary>
        public ImageSource GetImageByTypeFile(string typeFile, out bool isimage)
        {
            ImageSource img = null;
            switch (typeFile.ToLower())
            {
                case "jpg":
                case "jpeg":
                case "png":
                    isimage = true;
                    return null;
                case "mp4":
                    img = "filevideo.png";
                    break;
                case "doc":
                case "docx":
                    img = "filedoc.png";
                    break;
                case "pdf":
                    img = "filepdf.png";
                    break;
                case "ppt":
                case "pptx":
                    img = "fileppt.png";
                    break;
                case "xls":
                case "xlsx":
                case "xlsm":
                    img = "filexls.png";
                    break;
                default:
                    img = "filenotfound.png";
                    break;
            }
            isimage = false;
            return img;

        }

        /// <summary>
        /// Unlike Toast, the style and colour are passed to the platform toast exactly as given.
        /// </summary>
        public void ToastScroll(string message, int time, int viTri, StyleToast style, string color)
        {
            DependencyService.Get<JalleVia.Interfaces.IMessageToast>().ShowToast(message: message, time: time, viTri: viTri, style: style, background: color);
        }

        /// <summary>
        /// Only full Internet access (the default branch) counts as online; Local, None,
        /// ConstrainedInternet and Unknown all report false. The result is computed synchronously
        /// and wrapped in a completed task.
        /// </summary>
        public Task<bool> CheckInternet()
        {
            var current = Xamarin.Essentials.Connectivity.NetworkAccess;

            switch (current)
            {
                case Xamarin.Essentials.NetworkAccess.Local:
                    return Task.FromResult(false);
                case Xamarin.Essentials.NetworkAccess.None:
                    return Task.FromResult(false);
                case Xamarin.Essentials.NetworkAccess.ConstrainedInternet:
                    return Task.FromResult(false);
                case Xamarin.Essentials.NetworkAccess.Unknown:
                    return Task.FromResult(false);
                default:
                    return Task.FromResult(true);
            }
        }


    }

}

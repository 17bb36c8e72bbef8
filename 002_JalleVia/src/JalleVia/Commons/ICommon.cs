/*
 * Contract for shared app services: input checks, string and Base64 helpers, media capture and
 * picking, file paths and opening, loading, toast and dialog UI, push messaging, permissions, and
 * reads of stored chat data from a Realm that the caller passes in. Most UI and media members
 * return Task, so callers await their results. The string helpers repeat the signatures of
 * IStringProblems.
 */
using JalleVia.Interfaces;
using JalleVia.Models;
using JalleVia.Models.Chats.Lichsu;
using JalleVia.Models.Media;
using JalleVia.Models.Realm_data;
using Plugin.Media.Abstractions;
using Realms; 
using JalleVia.Models.Main;
using Acr.UserDialogs;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.Commons
{
    public interface ICommon
    {
         bool IsPhoneNumber(string number) ;
         bool IsValidEmail(string email);
         int GetHeightXemThem(string text);
         string ReplaceImg(string url);
        string RemoveUnicode(string str);
        string GetTypeMime(string str); 
        string EncodeTo64(string toEncode);
        string DecodeFrom64(string encodedData);
        Task<MediaFile> TakePhoto();
        Task<MediaFile> PickPhoto();
        Task<MediaFile> TakeVideo();
        Task<IList<MediaFile_Custom>> SelectMultiFile(string loaiFile = "", long maxSize =5000);

        string  CompressVideo(string input, string output) ;

        string ConvertURLToBase64(string url);


        string ImageToBase64(string path);


        string GetPathFileBase64(string tenfile, string fileid);

        string GetPathFile(string filename);

        /// <summary>
        /// The two overloads differ: this one takes a file name and id and defaults isLinkOnline to
        /// false; the next one takes only url and type and requires isLinkOnline.
        /// </summary>
        void OpenFileDocument(string tenfile, string fileid, string url, string loai,bool isLinkOnline = false);
        void OpenFileDocument(string url, string loai, bool isLinkOnline);

        string PathFile(string tenfile, string fileid, string url, string loai, string base64);

        void ShowLoading(string message);
        /// <summary>
        /// A call with only a message binds to the one-parameter overload above, because C# prefers
        /// a candidate that needs no default arguments; this overload is reached when mask is
        /// passed or when no argument is given.
        /// </summary>
        void ShowLoading(string message = "Đang tải dữ liệu", MaskType mask = MaskType.None);
       
        void HideLoading();
        /// <summary>
        /// When omitted, time is 2000 and viTri is 3.
        /// </summary>
        void Toast(
            string message,
            int time = 2000, 
            int viTri = 3,
            string style = "", 
            string background = "");

        Task<bool> Confirm(string title, string message, string okText, string cancelText);
        Task ConfirmYes(string title, string message, string okText);

        Task<string > ActionSheet(string title, string cancelText, string detrustion, string[] buttons);

        void Alert(string title, string message, string cancelText);

        object GetValObjDy(object obj, string propertyName);

         void SendMessageFirebase(string lstTokens, string body, string title, string key);

         string[] allowedTypeFile();  

        Task<string> GetImei(); 

         List<string > SplitStringToListFile (string stringFile, string[] arrSplit = null, string urlSub = "");
        /// <summary>
        /// Takes the app's own Interfaces.Permission, while CheckAndRequestPermissionAsync below
        /// takes a Xamarin.Essentials permission type.
        /// </summary>
        Task<bool> CheckPermissionStatusAsync(Interfaces.Permission permission); 
         bool CheckFileSize(byte[] byteCount);
         string GetNameGroupCongViec(string groupCode); 

         string[] CheckIsReply(string message);

         string GetIconGroup(string groupCode, long groupID);

         string GetTitleByImgFlag(string typeFile);

        string checkURL(string uriName);

        string TimeAgo(string dateTime);



        /// <summary>
        /// The caller supplies the Realm instance; these methods do not open one.
        /// </summary>
        List<LichSuModel> GetDataLocal(string keySearch, Realm _realm);
       

        /// <summary>
        /// Pages through a single groupId using _pageIndex and pageSize.
        /// </summary>
        List<Messageobj_v2> GetDataLocal_Detail(int _pageIndex, int pageSize, long groupId, Realm _realm);

        string GetDateTime_Last(Realm _realm);


        Task<bool> CheckAndRequestPermissionAsync<T>(T permission) where T : Xamarin.Essentials.Permissions.BasePermission;

        /// <summary>
        /// Returns an image for the file type and reports through isimage whether that type is an
        /// image.
        /// </summary>
        ImageSource GetImageByTypeFile(string typeFile, out bool isimage);

        void ToastScroll(
         string message,
         int time , 
         int  viTri , 
         StyleToast style , 
         string color = "#00C853"
     );
      Task<bool> CheckInternet();
    }
}

/*
 * Holds app-wide settings as static members: service endpoints, API keys, default map position and
 * district, unit codes, and a default date range and credentials. Callers read them through the
 * class name without creating an instance. Most are compile-time constants, while the date range
 * and credentials are static fields set once when the type is first initialized.
 */
using System;
using System.Text;
namespace App.Config
{
    public class CommonUrl
    {
        public CommonUrl() { }
        /// <summary>
        /// Evaluated once at type initialization, not on each read, so a long-running process keeps
        /// the year and day of first use; tuNgay is January 1 of that year, in the same yyyy-MM-dd
        /// shape as denNgay.
        /// </summary>
        public static string tuNgay = DateTime.Now.Year + "-01-01";
        public static string denNgay = DateTime.Now.ToString("yyyy-MM-dd");

        //Const firebase
        public const string Url_Firebase = "https://fcm.googleapis.com/fcm/send";
        //API_KEY
        public const string API_Key = "<FIREBASE_API_KEY>";
        //SenderID
        public const string SenderID = "<FIREBASE_SENDER_ID>";//Sender_ID
        public const string GoogleMapsApiKey = "<GOOGLE_MAPS_API_KEY>";
        /// <summary>
        /// Two double constants declared in one statement, read together as a default latitude and
        /// longitude pair.
        /// </summary>
        public const double LatitudeCurrent = 10.8354056, LongitudeCurrent = 106.6489834;
        public const string TenQuanHuyen = "Quận Gò Vấp";
        public const string MaQuanHuyen = "764";

        public const string Url_Api = "http://service-host.example/ServiceAPI";
        public const string Url_UploadFile = "http://service-host.example/SourceWeb/Support/receiTypeFileFromApp";
        public const string Url_UploadImg = "http://service-host.example/SourceWeb/upload.ashx";
        public const string Url_Web = "http://service-host.example/SourceWeb/";
        public const string Url_Alfresco = "http://service-host.example/Service_QLXD/api/UploadFileAlfrescoFTP";
        public const string Url_Api_QLXayDung = "http://service-host.example/Service_QLXD";

        public const string Url_Realtime = "https://district-office.example/app.district/ServiceRealtime";
        public const string Url_Api_DGHL = "https://district-office.example/app.district/ServiceDGHL";

        public const string Url_MGHaiLong = "https://danhgiahailong.hochiminhcity.gov.vn";
        public const string UserName_MGHaiLong = "district-user";
        public const string MaDonVi = "12.98.H29";

        public const string UserName_DatDai = "land-office.user";
        public const string Url_VanBan = "https://district-portal.example/vi-dashboard-api-1.0";

        public const string Url_TCHS = "https://dichvucong.hochiminhcity.gov.vn/icloudgate/version4/restapi/onegate/";
        public const string Url_TTQH = "https://thongtinquyhoach.hochiminhcity.gov.vn/";

        public const int DonVi_DatDai = 12292;

        public const string AndroidAppCenterKey_TT = "<ANDROID_APPCENTER_KEY>";
        public const string iOSAppCenterKey_TT = "<IOS_APPCENTER_KEY>";

        //Authen
        public static string authenUsername = "sync-user";
        public static string authenPassword = "<AUTH_PASSWORD>";
        /// <summary>
        /// Built once at type initialization as Base64 of the ASCII bytes of "username:password",
        /// the form used in an HTTP Basic Authorization header. Later changes to authenUsername or
        /// authenPassword do not update this value.
        /// </summary>
        public static string authenBasicValue = Convert.ToBase64String(Encoding.ASCII.GetBytes(authenUsername + ":" + authenPassword));
    }
}

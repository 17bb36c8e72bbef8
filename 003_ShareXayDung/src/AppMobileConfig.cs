/*
 * Compile-time settings for the mobile client: push endpoint and keys, a map key, a fixed
 * coordinate pair, service URLs and App Center keys; being const, they are copied into callers at
 * build time, so edits need those callers rebuilt.
 */
namespace ShareXayDung
{
    public class AppMobileConfig
    {
        // Push notification
        public const string Url_Firebase = "https://fcm.googleapis.com/fcm/send";
        public const string API_Key = "YOUR_FIREBASE_SERVER_KEY";
        public const string SenderID = "YOUR_FIREBASE_SENDER_ID";

        public const string GoogleMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        public const double LatitudeCurrent = 10.6632623;
        public const double LongitudeCurrent = 106.6938826;

        public const string Url_Api = "http://192.168.1.124:8007/ServiceApi";
        /// <summary>
        /// Extends Url_Api's path, so a change of host or port must be made in both.
        /// </summary>
        public const string Url_Alfresco = "http://192.168.1.124:8007/ServiceApi/api/UploadFileAlfrescoFTP";
        public const string Url_Web = "http://192.168.1.124:8007/Website/";

        //Activate App Center SDK and enable app analytics + crash diagnostics
        public const string AndroidAppCenterKey = "YOUR_ANDROID_APPCENTER_KEY";
        public const string iOSAppCenterKey = "YOUR_IOS_APPCENTER_KEY";

    };
}

/*
 * Builds a form-url-encoded HTTP body from key/value pairs. The pairs become UTF-8 bytes before
 * the base ByteArrayContent is built, and the Content-Type header is set afterwards. Each key and
 * value is URL-encoded with spaces as '+', and pairs are joined with '&'.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
namespace JalleVia.Services.ApiConnect
{
    public class CustomFormUrlEncodedContent: ByteArrayContent
    {
       
        public CustomFormUrlEncodedContent(IEnumerable<KeyValuePair<string, string>> nameValueCollection) : base(GetContentByteArray(nameValueCollection))
        {
            this.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }

        private static byte[] GetContentByteArray(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            if (nameValueCollection == null)
            {
                throw new ArgumentNullException("nameValueCollection");
            }
            var stringBuilder = new System.Text.StringBuilder();

            foreach (var pair in nameValueCollection)
            {
                // The separator goes before every pair except the first, and an empty collection
                // gives a zero-length body. For example, ("a b","x&y") becomes a+b=x%26y.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append('&');
                }
                stringBuilder.Append(Encode(pair.Key));
                stringBuilder.Append('=');
                stringBuilder.Append(Encode(pair.Value));
            }
            return System.Text.Encoding.UTF8.GetBytes(stringBuilder.ToString());
        }

        private static string Encode(string data)
        {
            // Null and empty both become empty, so a pair with a null value still appears as key=
            // and is not skipped.
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            return System.Net.WebUtility.UrlEncode(data).Replace("%20", "+");
        }
    }
}

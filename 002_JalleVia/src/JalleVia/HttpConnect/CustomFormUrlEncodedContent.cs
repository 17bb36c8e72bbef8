/*
 * Turns a sequence of name/value pairs into an application/x-www-form-urlencoded request body.
 * Each pair becomes an encoded name=value, pairs are joined with & in input order, and the text is
 * stored as UTF-8 bytes for the base byte-array content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace JalleVia.HttpConnect
{
    public class CustomFormUrlEncodedContent : ByteArrayContent
    {
        public CustomFormUrlEncodedContent(IEnumerable<KeyValuePair<string, object>> nameValueCollection) : base(GetContentByteArray(nameValueCollection))
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }

        private static byte[] GetContentByteArray(IEnumerable<KeyValuePair<string, object>> nameValueCollection)
        {
            if(nameValueCollection == null)
            {
                throw new ArgumentNullException(nameof(nameValueCollection));
            }

            var stringBuilder = new StringBuilder();
            // Duplicate names are kept and written in enumeration order. A null key or value gives
            // an empty side, as in =v or k=.
            foreach(var pair in nameValueCollection)
            {
                if(stringBuilder.Length > 0)
                {
                    stringBuilder.Append('&');
                }

                stringBuilder.Append(Encode(pair.Key));
                stringBuilder.Append('=');
                stringBuilder.Append(Encode(pair.Value));
            }

            return Encoding.UTF8.GetBytes(stringBuilder.ToString());
        }

        static string Encode(object data)
        {
            var value = string.Empty;
            // DateTime values use the fixed invariant pattern MM/dd/yyyy HH:mm, so seconds are
            // dropped. Other values use their own ToString, which for numbers such as doubles
            // follows the current culture.
            if (data is DateTime)
                value = ((DateTime) data).ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
            else 
                value = data?.ToString();

            if ( string.IsNullOrEmpty( value ) )
                return string.Empty;
            // Spaces come out as +, so a value a b&c is sent as a+b%26c.
            return WebUtility.UrlEncode( value ).Replace( "%20", "+" );
        }
    }
}

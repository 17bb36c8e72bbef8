/*
 * Pairs a response status code with its body text.
 */
using System.Net;

namespace JalleVia.HttpConnect
{
    public class HttpResponse
    {
        public HttpStatusCode Code { get; set; }

        public string Content { get; set; }
    }
}

// Phone stand-in: what Android's WebView does with a web view's address. Once the view is on the window, and
// whenever its address changes, it raises Navigating, fetches the address (through the proxy and CA settings of
// stubs/env.sh, as the phone's network would), keeps the page's text for the screen and raises Navigated, with
// Failure when the fetch fails or the server answers an error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Phone
{
    static class WebViews
    {
        sealed class Loaded { public string Url, Text; }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        static readonly ConditionalWeakTable<WebView, Loaded> loaded = new ConditionalWeakTable<WebView, Loaded>();

        /// <summary>On the UI thread: starts loading each web view of the pages whose address is new; true if one started.</summary>
        public static bool Load(IEnumerable<Page> pages)
        {
            var started = false;
            foreach (var web in pages.SelectMany(p => p.Descendants()).OfType<WebView>().ToList())
            {
                var url = (web.Source as UrlWebViewSource)?.Url;
                var state = loaded.GetOrCreateValue(web);
                if (string.IsNullOrEmpty(url) || url == state.Url) continue;
                state.Url = url;
                state.Text = null;
                Fetch(web, state, url);
                started = true;
            }
            return started;
        }

        /// <summary>The text of the page the web view shows; null while it loads.</summary>
        public static string TextOf(WebView web) => loaded.TryGetValue(web, out var state) ? state.Text : null;

        // An async void on the UI loop: the host waits for it as for the app's own handlers.
        static async void Fetch(WebView web, Loaded state, string url)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)web).SendNavigating(navigating);
            if (navigating.Cancel) return;
            var result = WebNavigationResult.Success;
            string text;
            try
            {
                using (var response = await client.GetAsync(url))
                {
                    text = Plain(await response.Content.ReadAsStringAsync());
                    if (!response.IsSuccessStatusCode) result = WebNavigationResult.Failure;
                }
            }
            catch (Exception e)
            {
                text = "(not loaded: " + e.GetBaseException().Message + ")";
                result = e is TaskCanceledException ? WebNavigationResult.Timeout : WebNavigationResult.Failure;
            }
            if (state.Url != url) return;
            state.Text = text;
            ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
        }

        // The page's text as it reads: a line a block or table row, a row's cells joined by " | ".
        static string Plain(string html)
        {
            const RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            html = Regex.Replace(html, @"<(head|script|style)\b.*?</\1\s*>", "", options);
            html = Regex.Replace(html, @"</t[dh]\s*>\s*(?=<t[dh]\b)", " | ", options);
            html = Regex.Replace(html, @"<br\s*/?>|</(p|div|tr|li|h\d|table|caption)\s*>", "\n", options);
            var lines = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Split('\n');
            return string.Join("\n", lines.Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l.Length > 0));
        }
    }
}

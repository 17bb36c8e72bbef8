/*
 * Keeps a web address and a page title for a web view screen, filling both from navigation
 * parameters when the screen is reached.
 */
using NugetNavigation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.WebView
{
    class WebView_ThongKeViewModel: ViewModelBase
    {
        private string _urlWebView;
        public WebView_ThongKeViewModel(INavigationService navigationService) : base(navigationService) { }
        public string UrlWebView
        {
            get => _urlWebView;
            set => SetProperty(ref _urlWebView, value);

        }
        /// <summary>
        /// Both values change only when the "UrlWeb" key is present; in that case "Title" is also
        /// read and cast to string, so callers must supply both keys together.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("UrlWeb"))
            {
                UrlWebView = (string)parameters["UrlWeb"];
                Title = (string)parameters["Title"];
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
    }
}

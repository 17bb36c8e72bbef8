/*
 * Backs a statistics menu whose commands open report pages. Most commands append a fixed path to
 * App._connectAPI.Url_Web and open WebView_ThongKeViewModel, passing that URL and a display title
 * under "UrlWeb" and "Title". TinhHinhXuLyViPham instead opens ThongKeViPhamViewModel with no
 * parameters. The commands share the inherited IsBusy flag, so while one navigation is awaited the
 * others return at once. Every property getter builds a new Command, so each read of a property
 * yields a separate instance.
 */
using Acr.UserDialogs;
using JalleVia.ViewModels.Dashboard;
using JalleVia.ViewModels.VPTT.ThongKe;
using JalleVia.ViewModels.WebView;
using NugetNavigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.ViewModels.ThongKe
{
    /// <summary>
    /// The class holds no state of its own, and the constructor only hands the navigation service
    /// to the base class.
    /// </summary>
    class ThongKe_MainViewModel : ViewModelBase
    {
        public ThongKe_MainViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public ICommand ThongKeXayDung
        {
            // The lambda reads Url_Web when executed, not when the command is built, so a change
            // to that value before the tap is picked up.
            get
            {
                return new Command(async () =>
                {
                    // IsBusy is checked and set before the await, so a second execution during
                    // navigation sees it set and returns without navigating.
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // Url_Web is used as a prefix with no separator added, so it must not end in a
                    // slash for the path to join with a single one.
                    string link = App._connectAPI.Url_Web + "/ThongKeXayDung/ThongKeCapPhepXD/";
                    string Title = "Thống kê xây dựng";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    // The title goes with the URL so the one shared web-view page can label
                    // whichever report it loads.
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;

                }
                );
            }

        }

        public ICommand ViPhamKhongPhep
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // This follows the same flow as ThongKeXayDung; only the path and the title
                    // differ.
                    string link = App._connectAPI.Url_Web + "/ThongKeXayDung/ThongKeViPhamKP/";
                    string Title = "Vi phạm không phép";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;

                }
                );
            }

        }

        public ICommand SuaChuaCaiTao
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // The URL is sent exactly as concatenated, and this path has no trailing
                    // slash.
                    string link = App._connectAPI.Url_Web + "/ThongKeXayDung/ThongKeSuaChuaCT";
                    string Title = "Sữa chữa cải tạo";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;

                }
                );
            }

        }

        public ICommand XuLyTinNong
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    IsBusy = false;

                }
                );
            }

        }
        /// <summary>
        /// Tình hình xử lý vi phạm
        /// </summary>
        public ICommand TinhHinhXuLyViPham
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // This navigates to a native page rather than the web view, and it sends no
                    // parameters, so no URL or title reaches the target.
                    await NavigationService.NavigateToAsync(typeof(ThongKeViPhamViewModel)); 
                    
                    // IsBusy is cleared only after NavigateToAsync completes, so the other menu
                    // entries stay blocked until then.
                    IsBusy = false;
                }
                );
            }

        }
        /// <summary>
        /// Thống kê vi phạm
        /// </summary>
        public ICommand ThongKeTheoXuLyViPham
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // This reuses the web-view flow under the /ThongKe path group rather than
                    // /ThongKeXayDung.
                    string link = App._connectAPI.Url_Web + "/ThongKe/ThongKeViPhamTongHop";
                    string Title = "Thống kê vi phạm";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;
                }
                );
            }

        }
        /// <summary>
        /// Vi phạm theo cán bộ
        /// </summary>
        public ICommand ViPhamTheoCanBo
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // The same web-view flow is used here, with only the path and title changed.
                    string link = App._connectAPI.Url_Web + "/ThongKe/ThongKeTongSoViPhamByUser";
                    string Title = "Vi phạm theo cán bộ";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;
                }
                );
            }

        }

        /// <summary>
        /// Hồ sơ đã xử lý
        /// </summary>
        public ICommand HoSoDaXuLy
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // The same web-view flow is used here, with only the path and title changed.
                    string link = App._connectAPI.Url_Web + "/ThongKe/ThongKeHoSoDaXuLy";
                    string Title = "Hồ sơ đã xử lý";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;
                }
                );
            }
        }
        /// <summary>
        /// Tình hình đăng ký đo vẽ
        /// </summary>
        public ICommand TinhHinhXuLyTheoDonViDoVe
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // The path and title are the only inputs that distinguish this entry from the
                    // other web-view reports.
                    string link = App._connectAPI.Url_Web + "/ThongKe/ThongKeDVC_DKDVDoVe";
                    string Title = "Tình hình đăng ký đo vẽ";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;
                }
                );
            }
        }

        /// <summary>
        /// Tình hình nộp hồ sơ qua app
        /// </summary>
        public ICommand TinhHinhNopHoSoQuaApp
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }

                    IsBusy = true;
                    // As in the other web-view entries, the title string given here is what the
                    // receiving page is given for its label.
                    string link = App._connectAPI.Url_Web + "/ThongKe/ThongKeDVC_NopHoSo";
                    string Title = "Nộp hồ sơ qua mạng";
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", link);
                    parameters.Add("Title", Title);
                    await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
                    IsBusy = false;

                }
                );
            }
        }




    }
}

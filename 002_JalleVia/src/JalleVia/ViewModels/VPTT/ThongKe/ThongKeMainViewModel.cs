/*
 * Loads the statistics groups from the server the first time the page is opened and shows them as
 * an accordion. SelectedGroup expands one group at a time, and SelectedLoai opens a report's url
 * in WebView_ThongKeViewModel with the report name as title.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalleVia.InfiniteScrolling;
using JalleVia.Models;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.Modal;
using JalleVia.ViewModels.VPTT.TraCuu;
using JalleVia.ViewModels.WebView;
using JalleVia.Views.VPTT;
using JalleVia.Models.Main;
using NugetNavigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.ThongKe
{
    public class ThongKeMainViewModel:ViewModelBase
    {
        private ObservableCollection<ListGroupLoai> _listGroup;
        public ObservableCollection<ListGroupLoai> ListGroup
        {
            get { return _listGroup; }
            set
            {
                SetProperty(ref _listGroup, value);
            }
        }

        public Command SelectedGroup
        {
            get
            {
                return new Command<ListGroupLoai>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Groups are matched by id. Tapping an open group closes it and leaves every
                    // group closed. Tapping a closed group opens it and closes whichever group was
                    // open.
                    foreach (var item in ListGroup)
                    {
                        if (item.id == obj.id)
                        {
                            item.IsVisible = !item.IsVisible;
                        }
                        else
                        {
                            item.IsVisible = false;
                        }
                    }

                    IsBusy = false;
                });
            }
        }
        public Command SelectedLoai
        {
            get
            {
                return new Command<ListLoai>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var parameters = new NavigationParameters();
                    parameters.Add("UrlWeb", obj.url);
                    parameters.Add("Title", obj.tenLoaiTK);
                    await NavigationService.NavigateToAsync<WebView_ThongKeViewModel>(parameters);
                    
                    IsBusy = false;
                });
            }
        }
        public ThongKeMainViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only NavigationType.New triggers the load, so coming back to this page keeps the
            // list already shown.
            if (navigationType == NavigationType.New)
            {
                GetListLoaiTK();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// This runs as async void, without being awaited. A null result leaves ListGroup as it
        /// was.
        /// </summary>
        private async void GetListLoaiTK()
        {
            var result = await App._connectAPI.ListLoaiThongKe();
            if (result != null)
            {
                ListGroup = new ObservableCollection<ListGroupLoai>(result);
            }
        }

    }
}

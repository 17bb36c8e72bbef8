/*
 * Loads a grouped list of statistic types from the API and lets the user open one of them in a web
 * view. Groups behave as an accordion: tapping one opens it and closes the rest. Tapping an item
 * passes its url and title to the WebView_ThongKe page. Both commands return at once while IsBusy
 * is set.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models.Main;
using JalleVia.Models.VPTT;
using JalleVia.Services.ApiConnect;
using JalleVia.Services.InfiniteScrolling;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace JalleVia.ViewModels.WebView
{
    public class ThongKeMainViewModel : ViewModelBase
    {
      

        public ThongKeMainViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
          : base(navigationService, common, appSettings)
        {

        }

        private ObservableCollection<ListGroupLoai> _listGroup;
        public ObservableCollection<ListGroupLoai> ListGroup
        {
            get => _listGroup;
            set => SetProperty(ref _listGroup, value);
        }
        /// <summary>
        /// Matches on id. The tapped group flips its IsVisible and every other group is hidden, so
        /// tapping an already open group leaves all of them closed.
        /// </summary>
        public Command SelectedGroup => new Command<ListGroupLoai>((ListGroupLoai obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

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

        /// <summary>
        /// IsBusy is cleared only after NavigateAsync completes, so a second tap during navigation
        /// is ignored.
        /// </summary>
        public Command SelectedLoai => new Command<ListLoai>(async (ListLoai obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var parameter = new NavigationParameters();
            parameter.Add("UrlWeb", obj.url);
            parameter.Add("Title", obj.tenLoaiTK);
            await NavigationService.NavigateAsync(new System.Uri("/WebView_ThongKe", UriKind.Relative), parameter);
            IsBusy = false;



        }); 

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Loads only on NavigationMode.New, so coming back from the web view keeps the list
            // and which group is open.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                GetListLoaiTK();
            }
        }

        private async void GetListLoaiTK()
        {
            var result = await _connectAPI.ListLoaiThongKe();
            // A null result leaves ListGroup as it was.
            if (result != null)
            {
                ListGroup = new ObservableCollection<ListGroupLoai>(result);
            }

        }

     

    }
}

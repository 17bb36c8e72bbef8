using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using JalleVia.Interfaces;
using QLXayDungModule.Models;

namespace QLXayDungModule.ContentPages.MapXayDung
{
    /// <summary>
    ///     MapXayDungViewModel View Model của trang Map
    /// </summary>
    internal class MapXayDungViewModel : MainViewModelBase
    {
        private readonly IConfigUtils configUtils;

        private readonly IMapXayDungAPI mapXayDungAPI;

        private readonly IConfigUserDialog configUserDialog;

        private readonly IConfigPermission configPermission;

        #region Public property

        private Location LocationTemp;

        private Location _locationCurrent;
        public Location LocationCurrent
        {
            get => _locationCurrent;
            set => SetProperty(ref _locationCurrent, value);
        }
        public const string LATITUDE_TO = "lat_to";
        public const string LONGITUDE_TO = "long_to";

        public const string ADDRESS_TO = "address_to";
        private double? lat_to = null;
        private double? long_to = null;
        private string address = null;
        #endregion

        #region Event

        public EventHandler<LoaiCustomPin> AddPinHandler;

        public EventHandler<List<Coordinates>> AddPolylineHandler;
        #endregion

        #region Command

        public ICommand GoBackCommand { get; private set; }

        #endregion

        #region Init

        /// <summary>
        ///     Initializes a new instance of the <see cref="MapXayDungViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">navigationService instance.</param>
        public MapXayDungViewModel(INavigationService navigationService, IConfigUtils configUtils,
             IMapXayDungAPI mapXayDungAPI, IConfigUserDialog configUserDialog, IConfigPermission configPermission)
            : base(navigationService)
        {
            this.configUserDialog = configUserDialog;
            this.configUtils = configUtils;
            this.mapXayDungAPI = mapXayDungAPI;
            this.configPermission = configPermission;

            GoBackCommand = new Command(async () => await NavigationService.NavigateBackAsync());
        }

        #endregion

        #region Override base class methods

        /// <summary>
        /// Override for to handle logic perform after navigate to view. This method work similarly with Forms.ContentPage.OnAppearing.
        /// </summary>
        /// <param name="parameters">The navigation parameters.Resuired.</param>
        /// <param name="navigationType">The navigation Type.</param>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Runs only when the page is first opened, so coming back to it from another page does
            // not ask for permission or fetch the route again.
            if (navigationType == NavigationType.NewView)
            {
                if (parameters.ContainsKey(LATITUDE_TO))
                {
                    // The longitude is read only when the latitude key is present, so callers must
                    // pass both keys together.
                    lat_to = (double?)parameters[LATITUDE_TO];
                    long_to = (double?)parameters[LONGITUDE_TO];
                }
                // The address key is read every time, so callers must always pass it, even when
                // they also pass coordinates.
                address = parameters[ADDRESS_TO].ToString();

                // Not awaited, so navigation finishes while the permission, location and route
                // steps are still running.
                InitLocation();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion


        #region Method
        private async void InitLocation()
        {
            await this.configPermission.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse()); // cấp quyền truy cập vị trí

            // Sets a fixed starting position so LocationCurrent has a value before a real position
            // is found.
            LocationCurrent = new Location(10.6898652, 106.5820488);

            // Kiểm tra thiết bị có bật gps hay chưa.
            ISettingPrompt settingPrompt = configUtils.GetSettingPrompt(); // tạo thành phần kiểm tra vị trí gps
            // The handler removes itself after its first call, so it handles one GPS on/off change
            // per subscription.
            settingPrompt.GpsSettingCallback += OnGpsSettingCallback; //thêm event on off
            if (await configUtils.GetSettingPrompt().CheckLocationServices() == true) // kiểm tra trạng thái gps
            {
                OnGetLocationCurrent();
            }
            else
            {
                OnGetLocationCurrent();
            }

        }

        private async void OnGpsSettingCallback(object sender, bool isEnable)
        {
            if (isEnable)
                await OnGetLocationCurrent();
            ISettingPrompt settingPrompt = configUtils.GetSettingPrompt(); // tạo thành phần kiểm tra vị trí gps
            settingPrompt.GpsSettingCallback -= OnGpsSettingCallback; //xóa event on off
        }

        public async Task OnGetLocationCurrent()
        {
            // The cached position is used first because it returns quickly. A new high-accuracy
            // position is requested only when no cached one exists.
            var location = await Geolocation.GetLastKnownLocationAsync(); // lấy location cached

            if (location == null)
            {
                var locationRequest = new GeolocationRequest(GeolocationAccuracy.Best); // Độ chính xác cao
                var locationResponse = await Geolocation.GetLocationAsync(locationRequest); // lấy location hiện tại

                if (locationResponse != null)
                    LocationCurrent = locationResponse;
            }
            else
            {
                LocationCurrent = location;
            }


            // The pin type is passed both as the integer id of the Coordinates and as the event
            // argument.
            Coordinates ctPin = new Coordinates(Convert.ToInt32(LoaiCustomPin.LocationCurrent), LocationCurrent.Latitude, LocationCurrent.Longitude);

            AddPinHandler?.Invoke(ctPin, LoaiCustomPin.LocationCurrent);

            TimDuongDi();

        }


        /// <summary>
        /// Tìm đường đi
        /// </summary>
        private async void TimDuongDi()
        {
            configUserDialog.ShowLoading();

            List<Coordinates> paths;
            // A destination of null or exactly 0 counts as missing, so the destination is then
            // looked up from the address text.
            if (lat_to == 0 || lat_to == null || long_to == 0 || long_to == null)
            {
                List<VietBandoPOI> places = await mapXayDungAPI.SearchMapAPI(new MapAPI() { Keyword = address });
                if (places != null && places.Count > 0)
                {
                    // Takes the first search result that has a non-empty street or name. When
                    // neither of the first two has one, the third result, when there is one, is
                    // used without checking it.
                    if (places[0].street != "" || places[0].name != "")
                    {
                        lat_to = places[0].latitude;
                        long_to = places[0].longitude;
                    }
                    else if (places.Count > 1 && (places[1].street != "" || places[1].name != ""))
                    {
                        lat_to = places[1].latitude;
                        long_to = places[1].longitude;
                    }
                    else if (places.Count > 2)
                    {
                        lat_to = places[2].latitude;
                        long_to = places[2].longitude;
                    }
                }
            }

            if (lat_to == null || long_to == null)
            {
                configUserDialog.HideLoading();
                return;
            }

            // The route request uses the current position as the start and the destination found
            // above as the end.
            var param = new TimDuongDiMapAPI()
            {
                TuX = LocationCurrent.Latitude,
                TuY = LocationCurrent.Longitude,
                DenX = lat_to.Value,
                Deny = long_to.Value
            };

            paths = await mapXayDungAPI.TimDuongDiMapApi(param);

            // The route is drawn only when the service returns a path. The request object is sent
            // as the event sender.
            if (paths != null)
                AddPolylineHandler?.Invoke(param, paths);

            // Hides the loading dialog shown at the start of the search, after the route result
            // has been handled.
            configUserDialog.HideLoading();
        }

        #endregion
    }
}

/*
 * Shows how many violations fall under each violation type, for the dates, ward and status chosen
 * in ThongKeViPhamViewModel. OnNavigationAsync reads those parameters, builds the title, keeps the
 * four query values in listparam, fetches the per-type counts and adds them up into Tong.
 * GoListTKVPCommand passes listparam as JSON, plus the tapped type's id, to DanhSachTKVPViewModel,
 * which reads the list by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalleVia.Models.VPTT;
using JalleVia.ViewModels.VPTT.TraCuu;
using JalleVia.Views.VPTT;
using Newtonsoft.Json;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.ThongKe
{
    public class ThongKeTheoLoaiViewModel:ViewModelBase
    {
        private string _date;
        public string Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value); }
        }
       

        private ObservableCollection<ThongKeTheoLoaiVP> _thongKeTheoLoai;
        public ObservableCollection<ThongKeTheoLoaiVP> ThongKeTheoLoai
        {
            get { return _thongKeTheoLoai; }
            set { SetProperty(ref _thongKeTheoLoai, value); }
        }

        private int _tong;
        public int Tong
        {
            get { return _tong; }
            set { SetProperty(ref _tong, value); }
        }

        public Command GoListTKVPCommand
        {
            get
            {
                return new Command<ThongKeTheoLoaiVP>(async (obj) =>
                {
                    var parameters = new NavigationParameters();
                    string _listparams = JsonConvert.SerializeObject(listparam);
                    parameters.Add("ListParam", _listparams);
                    parameters.Add("LoaiVpId",obj.LoaiViPhamID.ToString());
                    await NavigationService.NavigateToAsync<DanhSachTKVPViewModel>(parameters);
                });
            }
        }
        public ThongKeTheoLoaiViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            
        }
        /// <summary>
        /// The order is start date, end date (both yyyy-MM-dd), ward code and status, and
        /// DanhSachTKVPViewModel relies on it. The list is filled only when the navigation carries
        /// "TinhTrang".
        /// </summary>
        List<string> listparam;
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                IsLoadingInit =true;
                // Only navigations with "TinhTrang" load data. ThongKeViPhamViewModel adds it for
                // each known status.
                if (parameters.ContainsKey("TinhTrang"))
                {
                    string _maphuong = parameters["MaPhuong"]?.ToString();
                    string _tinhtrang = parameters["TinhTrang"]?.ToString();
                    string _fromdate = parameters["TuNgay"]?.ToString();
                    string _todate = parameters["DenNgay"]?.ToString();
                    string _fromdateUtc = parameters["TuNgayUTC"]?.ToString();
                    string _todateUtc = parameters["DenNgayUTC"]?.ToString();
                    // The result has the form "TITLE IN UPPER CASE dd/MM/yyyy - dd/MM/yyyy". If no
                    // start date was chosen, the part before the dash is empty.
                    Title = parameters["Title"]?.ToString().ToUpper() + " " + _fromdate + " - " + _todate;
                    listparam = new List<string>();
                    listparam.Add(_fromdateUtc);
                    listparam.Add(_todateUtc);
                    listparam.Add(_maphuong);
                    listparam.Add(_tinhtrang);
                    var resultServices = await App._connectAPI.ThongKeTheoLoaiViPham(_fromdateUtc, _todateUtc, _maphuong, _tinhtrang);
                    if (resultServices != null)
                    {
                        foreach (var item in resultServices)
                        {
                            // Tong adds to its current value, starting from 0 on a new instance.
                            // For example, counts of 3, 5 and 2 give 10.
                            Tong = Tong + item.SoLoaiViPham;
                        }

                        // IsHaveData is set to false when results arrive and to true when the
                        // result is null or the call throws.
                        IsHaveData = false;
                        ThongKeTheoLoai = resultServices;
                    }
                    else
                    {
                        IsHaveData = true;
                    }
                }

                IsLoadingInit = false;

            }
            catch (Exception ex)
            {
                IsHaveData = true;
                IsLoadingInit = false;
            }


            base.OnNavigationAsync(parameters, navigationType);
        }

    }
}

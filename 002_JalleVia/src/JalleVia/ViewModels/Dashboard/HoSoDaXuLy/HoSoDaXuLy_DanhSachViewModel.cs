/*
 * Shows the statistics list of processed dossiers for a statistic type received on navigation,
 * optionally limited to a date range. OnNavigationAsync stores the type and dates, then starts
 * GetData without awaiting it, and GetData fills TKHoSo. GoThongKeLoaiHoSo opens the
 * per-dossier-type breakdown for a tapped row, forwarding the same type and dates.
 */
using JalleVia.HttpConnect;
using JalleVia.Models;
using JalleVia.Models.ThongKeHSDaXuLy;
using JalleVia.ViewModels.ThongKe;
using JalleVia.Views.ThongKe;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using NugetNavigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.Dashboard.HoSoDaXuLy
{
    /// display thong ke ho so da xu ly
    public class HoSoDaXuLy_DanhSachViewModel : ViewModelBase
    {
        /// <summary>
        /// These keys are used both to read the incoming parameters and to write the parameters
        /// passed onward.
        /// </summary>
        public const string LoaiTKKey = "LoaiTKKey";

        public const string TuNgayParam = "tungay";
        public const string DenNgayParam = "denngay";

        ConnectServices _connectAPI;

        public HoSoDaXuLy_DanhSachViewModel(INavigationService navigationService) : base(navigationService) {
            // Uses its own ConnectServices instance. IsLoading stays true until GetData finishes.
            _connectAPI = new ConnectServices();
            IsLoading = true;
        }

        string loaiTK;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType) {
            // Without LoaiTKKey no data is requested, and IsLoading is never cleared.
            if (parameters.ContainsKey(LoaiTKKey))
            {
                this.loaiTK = parameters[LoaiTKKey]?.ToString();

                // Từ ngày - đến ngày
                this.tuNgay = parameters.ContainsKey(TuNgayParam) ? parameters[TuNgayParam].ToString() : null;
                // A missing date is stored as null and passed to the API as null.
                this.denNgay = parameters.ContainsKey(DenNgayParam) ? parameters[DenNgayParam].ToString() : null;

                // GetData is async void, so navigation continues before the data arrives. Its
                // errors are handled inside GetData.
                GetData(tuNgay, denNgay);
            }
           
            return base.OnNavigationAsync(parameters, navigationType);
        }

        ObservableCollection<ThongKeHoSo_List> _Item;
        public ObservableCollection<ThongKeHoSo_List> TKHoSo { get { return _Item; } set { SetProperty(ref _Item, value); } }



        string tuNgay;
        string denNgay;
        string _ngayCapNhat = DateTime.Now.ToString("dd/MM/yyyy");
        public string NgayCapNhat { get => _ngayCapNhat; set => SetProperty(ref _ngayCapNhat, value); }

        public async void GetData(string tuNgay, string denNgay) {
            try
            {
                var list = await _connectAPI.ThongKeHoSoDaXuLy_DanhSach(loaiTK, tuNgay, denNgay);

                // A null or empty result leaves TKHoSo unchanged and IsHaveData unset.
                if (list?.Count > 0)
                {
                    TKHoSo = new ObservableCollection<ThongKeHoSo_List>(list);
                    IsHaveData = true;
                }

                IsLoading = false;
            }
            catch (Exception)
            {
                IsLoading = false;
                Debugger.Break();
            }
            
        }

        public Command GoThongKeLoaiHoSo
        {

            get => new Command<ThongKeHoSo_List>(async (_model) =>
            { 
                if (IsBusy) return;
                IsBusy = true;

                NavigationParameters param = new NavigationParameters();
                param.Add("LoaiThongKe", LoaiThongKeHoSoDaXuLy.ThongKeTheoLoaiHoSo);
                param.Add("CapCode", _model.cap);
                param.Add("PhongBanID", _model.donViId.ToString());
                // linhVucId goes through ToString and int.Parse, which throws when the text is not
                // an integer.
                param.Add("LinhVucID", int.Parse(_model.linhVucId.ToString()));
                param.Add(LoaiTKKey, loaiTK);

                //Thêm ngày
                if (tuNgay != null && denNgay != null)
                {
                    param.Add(TuNgayParam, tuNgay);
                    param.Add(DenNgayParam, denNgay);
                }

                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoLoaiHoSoView, ThongKeHoSoDaXuLyViewModel>(param);

                IsBusy = false;
            });
        }
    }
}

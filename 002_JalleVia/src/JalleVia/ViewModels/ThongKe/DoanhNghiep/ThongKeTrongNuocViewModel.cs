/*
 * Shows quarterly enterprise statistics for one of three report kinds chosen on navigation through
 * "LoaiThongKe": "TN", "NN", or any other value for the capital-contribution report. ThongKeTN
 * picks one of six API calls from that kind and from chonloai ("1" by type, "2" by industry),
 * passing the selected quarter and year. It then fills ListData, a column chart series and four
 * column totals. ChonTab redraws the chart from the already loaded ListData as counts or as
 * capital, while goComand, GoBaoCao and navigation fetch again. The constructor preselects the
 * current quarter and year, so the first load needs no user input.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Models;
using JalleVia.Models.CSDL;
using JalleVia.Models.Main;
using JalleVia.Models.ThongKe;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalleVia.ViewModels.ThongKe.DoanhNghiep
{
    public class ThongKeTrongNuocViewModel : ViewModelBase
    {
        #region Load
        /// <summary>
        /// ShowLoading and HideLoading go through this locally created Common, not through the
        /// ICommon passed to the constructor.
        /// </summary>
        Common common = new Common();
        public bool IsShow
        {
            get { return _iShow; }
            set { SetProperty(ref _iShow, value); }
        }
        public bool IsLH
        {
            get { return _isLH; }
            set { SetProperty(ref _isLH, value); }
        }
        public bool IsDB
        {
            get { return _isDB; }
            set { SetProperty(ref _isDB, value); }
        }
        public bool IsNN
        {
            get { return _isNN; }
            set { SetProperty(ref _isNN, value); }
        }
        public List<ListCombobox> LstNam
        {
            get { return _lstNam; }
            set { SetProperty(ref _lstNam, value); }
        }

        /// <summary>
        /// Unlike the other properties, this setter and SelectItem_quy's store the value without
        /// raising PropertyChanged. The value is only read when ThongKeTN builds its request.
        /// </summary>
        private ListCombobox _selectItem_nam;
        public ListCombobox SelectItem_nam
        {
            get { return _selectItem_nam; }
            set
            {
                if (_selectItem_nam != value)
                {
                    _selectItem_nam = value;
                }
            }
        }

        public List<ListCombobox> LstQuy
        {
            get { return _lstQuy; }
            set { SetProperty(ref _lstQuy, value); }
        }

        private ListCombobox _selectItem_quy;
        public ListCombobox SelectItem_quy
        {
            get { return _selectItem_quy; }
            set
            {
                if (_selectItem_quy != value)
                {
                    _selectItem_quy = value;
                }
            }
        }

        /// <summary>
        /// Holds the rows of the last fetch. It is null while a request runs and after a failed or
        /// unmatched one. ChonTab reads it to rebuild the chart without another request.
        /// </summary>
        public ObservableCollection<ThongKeDN_Model> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }
        
        public DoanhNghiepNgoaiNuoc TotalRow
        {
            get { return _totalRow; }
            set { SetProperty(ref _totalRow, value); }
        }
        /// <summary>
        /// Runs the report again with the current quarter, year, kind and grouping.
        /// </summary>
        public Xamarin.Forms.Command GoBaoCao
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    ThongKeTN(loaitk);
                });
            }
        }
        public bool IsSoLuong
        {
            get { return _isSoLuong; }
            set { SetProperty(ref _isSoLuong, value); }
        }
        public bool IsVon
        {
            get { return _isVon; }
            set { SetProperty(ref _isVon, value); }
        }
        public bool DisPlaySearch
        {
            get { return _disPlaySearch; }
            set { SetProperty(ref _disPlaySearch, value); }
        }
        /// <summary>
        /// Header for the first column; ThongKeTN switches it between "Loại hình" and "Ngành nghề".
        /// </summary>
        string _text1 = "Loại hình";
        public string titleTab
        {
            get { return _text1; }
            set { SetProperty(ref _text1, value); }
        }

        string _titleDVT = "ĐVT: Doanh Nghiệp";
        public string TitleDVT
        {
            get { return _titleDVT; }
            set { SetProperty(ref _titleDVT, value); }
        }
        /// <summary>
        /// The four totals are sums over all of ListData: TongSo and TongVon directly, and
        /// TongCungKy and TongVonCungKy from the TongSoNamTruoc and TongVonNamTruoc columns.
        /// </summary>
        public long? TongSo
        {
            get { return _tongSo; }
            set { SetProperty(ref _tongSo, value); }
        }
        public long? TongCungKy
        {
            get { return _tongCungKy; }
            set { SetProperty(ref _tongCungKy, value); }
        }
        public double? TongVon
        {
            get { return _tongVon; }
            set { SetProperty(ref _tongVon, value); }
        }
        public double? TongVonCungKy
        {
            get { return _tongVonCungKy; }
            set { SetProperty(ref _tongVonCungKy, value); }
        }
        public string TitleDN
        {
            get { return _titleDN; }
            set { SetProperty(ref _titleDN, value); }
        }
        /// <summary>
        /// Shows or hides the search panel, which starts visible.
        /// </summary>
        public Xamarin.Forms.Command goShow
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    DisPlaySearch = !DisPlaySearch;
                });
            }
        }

        public Xamarin.Forms.Command ChonTab
        {
            get
            {
                // Tab "2" charts capital (TongVon) and any other value charts counts (TongSo).
                // Rows whose value is zero or less are left out here, whereas ThongKeTN charts
                // every row.
                return new Xamarin.Forms.Command<string>(item =>
                {
                    try
                    {
                        common.ShowLoading("Đang xử lý...");
                        List<QuocGia> listBieuDo = new List<QuocGia>();
                        ColumnData = new ObservableCollection<ChartDataModel>();
                        if (item == "2")
                        {
                            IsSoLuong = false;
                            IsVon = true;
                            // The capital unit follows the report kind: "TN" gets "Tỷ đồng", and
                            // every other kind gets "Triệu USD".
                            TitleDVT = loaitk == "TN" ? "ĐVT: Tỷ đồng" : "ĐVT: Triệu USD";
                            foreach (ThongKeDN_Model itemss in ListData)
                            {
                                if (itemss.TongVon > 0)
                                {
                                    ColumnData.Add(new ChartDataModel(itemss.LoaiThongKe, itemss.TongVon));
                                }
                            } 
                        }
                        else
                        {
                            IsSoLuong = true;
                            IsVon = false;
                            TitleDVT = loaitk == "TN" ? "ĐVT: Doanh nghiệp" : "ĐVT: Dự án";
                            foreach (ThongKeDN_Model itemss in ListData)
                            {
                                if (itemss.TongSo > 0)
                                {
                                    ColumnData.Add(new ChartDataModel(itemss.LoaiThongKe, itemss.TongSo));
                                }
                            }
                        }
                        Data = listBieuDo;
                        common.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        // If no report has been loaded yet, the null ListData makes the foreach
                        // throw; this catch still hides the loading overlay.
                        common.HideLoading();
                        Crashes.TrackError(ex);
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        public Xamarin.Forms.Command goComand
        {
            get
            {
                // Item "1" groups by type and "2" by industry, flipping IsLH and IsNN for the
                // view. Any other value leaves the flags unchanged, and the reload then matches no
                // branch and shows nothing.
                return new Xamarin.Forms.Command<string>(item =>
                {
                    chonloai = item;
                    if (chonloai == "1")
                    {
                        IsLH = true;
                        IsNN = false;
                    }
                    else if (chonloai == "2")
                    {
                        IsLH = false;
                        IsNN = true;
                    }
                    ThongKeTN(loaitk);
                });
            }
        }
        public string DateNow
        {
            get { return _dateNow; }
            set { SetProperty(ref _dateNow, value); }
        }

        public List<QuocGia> Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }
        public ObservableCollection<ChartDataModel> ColumnData
        {
            get { return _columnData; }
            set { SetProperty(ref _columnData, value); }
        }
        private bool _iShow, _isLH, _isDB, _isNN;
        private string _dateNow;
        List<ListCombobox> _lstNam;
        List<ListCombobox> _lstQuy;
        ObservableCollection<ThongKeDN_Model> _listData;
        DoanhNghiepNgoaiNuoc _totalRow;
        private bool _isSoLuong, _isVon;
        private bool _disPlaySearch;
        private long? _tongSo;
        private long? _tongCungKy;
        private double? _tongVon, _tongVonCungKy;
        private string _titleDN;
        private List<QuocGia> _data;
        private ObservableCollection<ChartDataModel> _columnData;
        String loaitk;
        public string chonloai = "1";

        public ThongKeTrongNuocViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            DisPlaySearch = true;
            IsShow = false;
            IsLH = true;
            LstQuy = new List<ListCombobox>
            {
                new ListCombobox {Value = 1, Display = "1"},
                new ListCombobox {Value = 2, Display = "2"},
                new ListCombobox {Value = 3, Display = "3"},
                new ListCombobox {Value = 4, Display = "4"},
            };
            LstNam = new List<ListCombobox>();
            int currentYear = DateTime.Now.Year;
            // Builds six years, newest first: the current year and the five before it, so
            // LstNam[0] is the current year.
            for (int i = currentYear; i >= currentYear-5; i--)
            {
                ListCombobox itemt = new ListCombobox();
                itemt.Value = i;
                itemt.Display = i.ToString();
                LstNam.Add(itemt);
            }

            // Maps the month to its quarter. For example, month 8 falls in 7–9 and selects
            // LstQuy[2], whose Value is 3.
            var month = DateTime.Now.Month;
            if (month >= 1 && month <= 3)
            { SelectItem_quy = LstQuy[0];
            }
            else if (month >= 4 && month <= 6)
            { SelectItem_quy = LstQuy[1];
            }
            else if (month >= 7 && month <= 9)
            { SelectItem_quy = LstQuy[2];
            }
            else { SelectItem_quy = LstQuy[3]; }

            SelectItem_nam = LstNam[0];
        }

        /// <summary>
        /// Branching uses the loaiTK argument, while the unit label reads the loaitk field. Every
        /// caller shown passes loaitk, so the two agree.
        /// </summary>
        private async void ThongKeTN(string loaiTK)
        {
            try
            {
                // Each reload resets to the count view and redraws the count chart, so a capital
                // tab selected earlier is not kept.
                IsSoLuong = true;
                if (IsSoLuong)
                {
                    TitleDVT = loaitk == "TN" ? "ĐVT: Doanh nghiệp" : "ĐVT: Dự án";
                }
                IsVon = false;
                ColumnData = new ObservableCollection<ChartDataModel>();
                List<QuocGia> listBieuDo = new List<QuocGia>();
                // Without internet access it returns after clearing the chart but before touching
                // ListData, so the previous rows and IsShow stay as they were.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    common.HideLoading();
                    return;
                }
                // Cleared before the request, so an unmatched grouping ends with ListData null and
                // IsShow false. A thrown request also leaves it null but skips the IsShow update.
                ListData = null;
                if (loaiTK == "TN")
                {
                    TitleDN = "Doanh Nghiệp Trong Nước";
                    if (chonloai == "1")
                    {
                        titleTab = "Loại hình";
                        // Quarter and year are sent as their numeric Values in text form, for
                        // example "2" for the second quarter.
                        ObservableCollection<ThongKeDN_Model> rowList_TN = await _connectAPI.GetThongKeDNTN_TheoLoaiHinh(SelectItem_quy.Value.ToString(), SelectItem_nam.Value.ToString());
                        ListData = rowList_TN;
                    }
                    else if (chonloai == "2")
                    {
                        titleTab = "Ngành nghề";
                        ObservableCollection<ThongKeDN_Model> rowList_TN = await _connectAPI.ThongKeDNTN_TheoNganhNghe(SelectItem_quy.Value.ToString(), SelectItem_nam.Value.ToString());
                        ListData = rowList_TN;
                    }
                }
                else if (loaiTK == "NN")
                {
                    TitleDN = "Doanh Nghiệp Nước Ngoài";
                    if (chonloai == "1")
                    {
                        titleTab = "Loại hình";
                        ObservableCollection<ThongKeDN_Model> rowList_NN = await _connectAPI.GetThongKeDNNN_TheoLoaiHinh(SelectItem_quy.Value.ToString(), SelectItem_nam.Value.ToString());
                        ListData = rowList_NN;
                    }
                    else if (chonloai == "2")
                    {
                        titleTab = "Ngành nghề";
                        ObservableCollection<ThongKeDN_Model> rowList_NN = await _connectAPI.ThongKeDNNN_TheoNganhNghe(SelectItem_quy.Value.ToString(), SelectItem_nam.Value.ToString());
                        ListData = rowList_NN;
                    }
                }
                else
                {
                    TitleDN = "Góp Vốn, Cổ Phần";
                    if (chonloai == "1")
                    {
                        titleTab = "Loại hình";
                        ObservableCollection<ThongKeDN_Model> rowList_GopVon = await _connectAPI.ThongKeDNNN_GopVon_TheoLoaiHinh(SelectItem_quy.Value.ToString(), SelectItem_nam.Value.ToString());
                        ListData = rowList_GopVon;
                    }
                    else if (chonloai == "2")
                    {
                        titleTab = "Ngành nghề";
                        ObservableCollection<ThongKeDN_Model> rowList_GopVon = await _connectAPI.ThongKeDNNN_GopVon_TheoNganhNghe(SelectItem_quy.Value.ToString(), SelectItem_nam.Value.ToString());
                        ListData = rowList_GopVon;
                    }
                }
                // Null or empty results hide the report. Otherwise every row goes into the count
                // chart, zeros included, and the totals are recomputed.
                if (ListData?.Count > 0)
                {
                    IsShow = true;

                    foreach (ThongKeDN_Model item in ListData)
                    {
                        ColumnData.Add(new ChartDataModel(item.LoaiThongKe, item.TongSo));
                    }
                    Data = listBieuDo;
                    TongSo = ListData.Select(x => x.TongSo).Sum();
                    TongCungKy = ListData.Select(v => v.TongSoNamTruoc).Sum();
                    TongVon = ListData.Select(x => x.TongVon).Sum();
                    TongVonCungKy = ListData.Select(v => v.TongVonNamTruoc).Sum();
                }
                else
                {
                    IsShow = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                System.Diagnostics.Debugger.Break();
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Only a navigation that carries "LoaiThongKe" sets the report kind, stamps DateNow as
            // MM/yyyy and loads; a navigation without it keeps the current data.
            if (parameters.ContainsKey("LoaiThongKe"))
            {
                loaitk = (string)parameters["LoaiThongKe"];
                DateNow = DateTime.Now.ToString("MM/yyyy");
                ThongKeTN(loaitk);
            }
        }
        public Xamarin.Forms.Command GoBackRoot
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    // IsBusy stops repeated taps from issuing several GoBackToRootAsync calls.
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    await NavigationService.GoBackToRootAsync();
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}

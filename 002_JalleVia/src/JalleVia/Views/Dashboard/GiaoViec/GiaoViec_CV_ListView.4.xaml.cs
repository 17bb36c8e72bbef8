/*
 * Shows a page of assigned work for the current login, opened on one of five task tabs chosen by
 * the index given to the constructor. On its first online appearance it requests page 1 of 50
 * items for the current time. It groups the returned rows by TenPhanHe into PhanHeQuanTrongList
 * and toggles the list against the check_connect view. Offline, it shows the check_connect
 * animation and hides the list, statistics and tab buttons. GetGiaoViecByTime sends the same
 * request for a date range and reuses the same grouping, the date taps open a TableDateTime popup,
 * and TaoMauTepDinhKem builds an attachment row template.
 */
using JalleVia.Converters;
using JalleVia.CustomCell;
using JalleVia.InfiniteScrolling;
using JalleVia.ItemView.Dashboard;
using JalleVia.Model.DashBoard.HeThongGiaoViec;
using JalleVia.PopupPage;
using JalleVia.Service.Dashboard;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalleVia.Base.BaseModel;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_CV_ListView : ContentPage
    {
        #region Khai báo biến khởi tạo

        #region Hiển thị dateTimePicker trong trang
        /// <summary>
        /// Date strings passed to the TableDateTime popup; each tap handler opens the popup only
        /// when its own field is non-null.
        /// </summary>
        string FromDateControl;
        string ToDateControl;
        #endregion

        #region Bool kiểm tra trạng thái
        bool _active = true;
        bool LoadData = false;
        #endregion

        #region Màn hình vừa mở
        /// <summary>
        /// Sent to the service as LoaiCongViec. The constructor overwrites the default 5 before
        /// anything reads it.
        /// </summary>
        private int index = 5; // Màn hình được mở ra
        #endregion

        #region Khai báo ObservableCollection
        /// <summary>
        /// Reassigned to a new collection at the end of each grouping pass rather than cleared, so
        /// it holds the flat row list from the latest response.
        /// </summary>
        public ObservableCollection<ChiTietPhanQuyenDashBoardCategory> _ListPhanQuyen { get; set; } = new ObservableCollection<ChiTietPhanQuyenDashBoardCategory>();
        /// <summary>
        /// Cleared and refilled in place by ListPhanHeQuanTrong, with one entry per distinct
        /// TenPhanHe among rows whose LoaiPhanHeID is 1.
        /// </summary>
        public ObservableCollection<PageObjectWithCategory> PhanHeQuanTrongList { get; set; } = new ObservableCollection<PageObjectWithCategory>();
        public ObservableCollection<PageObjectWithCategory> PhanHeList { get; set; } = new ObservableCollection<PageObjectWithCategory>();
        public ObservableCollection<DuLieuThongKeGiaoViec> _ListThongKeGiao { get; set; } = new ObservableCollection<DuLieuThongKeGiaoViec>();
        public ObservableCollection<DuLieuGiaoViecLazyLoading> _ListGiaoViecLazyLoading { get; set; } = new ObservableCollection<DuLieuGiaoViecLazyLoading>();
        #endregion
        #endregion

        #region Hàm tạo
        /// <summary>
        /// ButtonScrollList must run after InitializeComponent because it sets TabIndex on buttons
        /// created by the XAML.
        /// </summary>
        public GiaoViec_CV_ListView(int Index)
        {
            InitializeComponent();
            this.index = Index;
            ButtonScrollList(index);
        }
        #endregion

        #region Hàm khởi tạo lúc ban đầu
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Connectivity is checked on every appearance, so the offline layout below is applied
            // again each time the page shows without internet.
            var checkConnect = Connectivity.NetworkAccess == NetworkAccess.Internet;
            if (checkConnect)
            {
                NavigationPage.SetHasNavigationBar(this, false);
                // _active starts true and only becomes false after a successful load, so this
                // branch is entered on the first appearance. LoadData stops a
                // second reload once it has run.
                if (_active == true && LoadData == false)
                {
                    await LoadDanhSachCongViecAsync(index);
                    LoadData = true;
                }
            }
            else
            {
                // Offline state: the animation is enlarged to 500 by 500 and centred, and every
                // list and tab control is hidden.
                checkConnection.Source = "check_connect.json";
                checkConnection.HeightRequest = 500;
                checkConnection.WidthRequest = 500;
                checkConnection.VerticalOptions = LayoutOptions.CenterAndExpand;
                check_connect.IsVisible = true;
                listGiaoViec.IsVisible = false;
                busyIndicator.IsVisible = false;
                listGiaoViec.IsVisible = false;
                thongKe.IsVisible = false;
                btnCompleted.IsVisible = false;
                btnConductTask.IsVisible = false;
                btnDelayTask.IsVisible = false;
                btnPendingProcessTask.IsVisible = false;
                btnTask.IsVisible = false;
            }
        }
        #endregion

        #region Nút hiện thị tên ô list giao việc

        #region Hiển thị tiêu đề ListView
        /// <summary>
        /// Gives the button matching index a TabIndex of 4. For example, 2 marks btnDelayTask,
        /// while 4, the field default 5 or any other value outside 0 to 3 marks btnTask.
        /// </summary>
        private void ButtonScrollList(int index)
        {
            switch (index)
            {
                case 0:
                    btnPendingProcessTask.TabIndex = 4;
                    break;
                case 1:
                    btnConductTask.TabIndex = 4;
                    break;
                case 2:
                    btnDelayTask.TabIndex = 4;
                    break;
                case 3:
                    btnCompleted.TabIndex = 4;
                    break;
                case 4:
                    btnTask.TabIndex = 4;
                    break;
                default:
                    btnTask.TabIndex = 4;
                    break;
            }
        }
        #endregion

        #endregion

        #region Load dữ liệu lúc ban đầu và lọc dữ liệu

        #region Hiển thị thông tin nút lọc dữ liệu
        private async Task LoadDanhSachCongViecAsync(int index)
        {
            busyIndicator.IsVisible = true;

            // Start and end are both DateTime.Now, so the first load asks for the current moment's
            // range. Only page 1 of size 50 is requested.
            var objCongViec = new GiaoViec_ListView
            {
                page_index = 1,
                page_size = 50,
                LoaiCongViec = index,
                TuNgay = DateTime.Now,
                DenNgay = DateTime.Now
            };
            var httpRequest = await GiaoViec_CongViecService.GeListtCongViecByLoginID(objCongViec);
            if (httpRequest.Success)
            {
                ListPhanHeQuanTrong(httpRequest.Data);
                // This is cleared only on success. A failed load leaves it true, and LoadData
                // still makes the guard in OnAppearing skip later loads.
                _active = false;
            }
            else
            {
                // Failure shows Message through ShowAlertAsync. The busy indicator is hidden only
                // after the alert's await completes.
                await ShowAlertAsync("Có lỗi", httpRequest.Message);
            }
            busyIndicator.IsVisible = false;
        }

        #endregion

        #region Hàm lấy dữ liệu phân quyền
        public void ListPhanHeQuanTrong(List<ChiTietPhanQuyenDashBoardCategory> _listphanquyen)
        {
            // A null or empty response shows check_connect instead of the list, the same view used
            // when there is no connection.
            if (_listphanquyen != null && _listphanquyen.Count() > 0)
            {
                // Example: rows (A,1), (A,1), (B,1), (C,2) give group A with two rows and group B
                // with one; C is dropped because its LoaiPhanHeID is not 1.
                var phanheTheoQTreeView = _listphanquyen.Where(s => s.LoaiPhanHeID == 1).Select(a => a.TenPhanHe).Distinct();
                PhanHeQuanTrongList.Clear();
                listGiaoViec.IsVisible = true;
                check_connect.IsVisible = false;
                foreach (var item in phanheTheoQTreeView)
                {
                    var newitem = new PageObjectWithCategory
                    {
                        LstCategory = _listphanquyen.Where(s => s.LoaiPhanHeID == 1 && s.TenPhanHe == item).ToList(),
                        phanhequantrong = item
                    };
                    PhanHeQuanTrongList.Add(newitem);

                }
            }
            else
            {
                listGiaoViec.IsVisible = false;
                check_connect.IsVisible = true;
            }

            // Null input becomes an empty collection, so _ListPhanQuyen is never left null by this
            // method.
            _ListPhanQuyen = new ObservableCollection<ChiTietPhanQuyenDashBoardCategory>(_listphanquyen ?? new List<ChiTietPhanQuyenDashBoardCategory>());
        }
        #endregion

        #region Hàm tải dữ liệu theo ngày
        /// <summary>
        /// Uses the current index field and passes the nullable dates straight through. Unlike the
        /// first load, it leaves _active unchanged and reports ErrorDescription through
        /// DisplayAlert.
        /// </summary>
        private async Task GetGiaoViecByTime(DateTime? tuNgay, DateTime? denNgay)
        {
            busyIndicator.IsVisible = true;
            var objCongViec = new GiaoViec_ListView
            {
                page_index = 1,
                page_size = 50,
                LoaiCongViec = index,
                TuNgay = tuNgay,
                DenNgay = denNgay
            };
            var httpRequest = await GiaoViec_CongViecService.GeListtCongViecByLoginID(objCongViec);
            if (httpRequest.Success)
            {
                ListPhanHeQuanTrong(httpRequest.Data);
            }
            else
            {
                await DisplayAlert("Có lỗi", httpRequest.ErrorDescription, "OK");
            }
            busyIndicator.IsVisible = false;
        }
        #endregion

        #region Tab hiển thị ngày bắt đầu kết thúc
        /// <summary>
        /// Both tap handlers build the popup with both dates; they differ only in which field must
        /// be non-null.
        /// </summary>
        private async void TapFromDate_Tapped(object sender, EventArgs e)
        {
            if (FromDateControl != null)
            {
                var popupDatetime = new TableDateTime(FromDateControl, ToDateControl);
                await PopupNavigation.Instance.PushAsync(popupDatetime);
            }
        }

        private async void TapToDate_Tapped(object sender, EventArgs e)
        {
            if (ToDateControl != null)
            {
                var popupDatetime = new TableDateTime(FromDateControl, ToDateControl);
                await PopupNavigation.Instance.PushAsync(popupDatetime);
            }
        }
        #endregion

        #endregion

        #region Mẫu hiển thị tệp đính kèm
        /// <summary>
        /// Each row is a two-column grid: a fixed 14-unit icon column using the MaterialIcons font
        /// resource and a star-sized column for the file name.
        /// </summary>
        public DataTemplate TaoMauTepDinhKem()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(14) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var iconTep = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = (string)Application.Current.Resources["MaterialIcons"]
                };
                grid.Children.Add(iconTep);

                var tenTep = new Label();
                Grid.SetColumn(tenTep, 1);
                // Bound to the attachment item's name property.
                tenTep.SetBinding(Label.TextProperty, "name");

                var tapTep = new TapGestureRecognizer();
                // The template's own BindingContext is the attachment item, so the command is
                // taken from listGiaoViec's BindingContext. The "." parameter passes the tapped
                // item itself.
                tapTep.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                tapTep.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tenTep.GestureRecognizers.Add(tapTep);
                grid.Children.Add(tenTep);

                return grid;
            });
        }
        #endregion
    }

}

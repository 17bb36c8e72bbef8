/*
 * Lets the user pick a violation type for one existing violation record and send that choice to
 * the server. On navigation the view model starts loading the selectable types and copies the ID,
 * type ID and type name of the passed-in record into its own object; that type name becomes the
 * picker's placeholder. The picker command stores the chosen type, and the update command checks
 * it, calls the API with the record ID and the chosen type, then leaves the page on a positive
 * result. A flag set from the navigation parameters decides how it leaves.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JalleVia.HttpConnect;
using JalleVia.Interfaces;
using JalleVia.Models.VPTT;
using NugetNavigation;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.XuLy
{
    class CapNhatViPhamViewModel : ViewModelBase
    {
        /// <summary>
        /// Navigation parameter keys. The model key carries the record, and the mere presence of
        /// the IsChiTiet key marks the detail flow, whatever value it holds.
        /// </summary>
        public const string ParamModelViPham = "ParamModelViPham";
        public const string ParamIsChiTiet = "ParamIsChiTiet";

        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }


        private ListLoaiViPham _itemLoaiViPham;
        public ListLoaiViPham itemLoaiViPham
        {
            get { return _itemLoaiViPham; }
            set
            {
                SetProperty(ref _itemLoaiViPham, value);
            }
        }

        private string _PlaceLoaiViPham;
        public string placeLoaiViPham
        {
            get { return _PlaceLoaiViPham; }
            set { SetProperty(ref _PlaceLoaiViPham, value); }
        }

        private ListTraCuuViPham _viPham;
        private ListTraCuuViPham _viPhamDetail;
        private bool isChiTiet;

        public Command SelectedLoaiViPham
        {
            get
            {
                // Null selections are ignored, so clearing the picker does not wipe the current
                // choice. Each read of the property builds a new command.
                return new Command<ListLoaiViPham>((ListLoaiViPham item) =>
                {
                    if (item == null) return;
                    itemLoaiViPham = item;
                });
            }
        }
        public Command capNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy blocks repeat taps while a request is in flight; it is cleared after
                    // each path that completes normally.
                    if (IsBusy) return;
                    IsBusy = true;
                    // A zero or negative ID counts as no selection, so the request is never sent
                    // without a real type.
                    if (itemLoaiViPham == null || itemLoaiViPham.LoaiViPhamID <=0)
                    {
                        App._common.ToastScroll("Vui lòng chọn loại vi phạm trước khi cập nhật.", 2000, 1, StyleToast.WARNING, "#00C853");
                    }
                    else
                    {
                        var result = await App._connectAPI.updateLoaiViPham(_viPham.ViPhamID?.ToString(), itemLoaiViPham.LoaiViPhamID.ToString(), itemLoaiViPham.TenLoaiViPham);
                        // Only a positive result counts as success; any other result shows no
                        // message and keeps the page open.
                        if (result > 0)
                        {
                            App._common.ToastScroll("Cập nhật thành công.", 2000, 1, StyleToast.SUCCESS, "#00C853");
                            if (!isChiTiet)
                            {
                                await NavigationService.NavigateBackAsync();
                            }else
                            {
                                await NavigationService.NavigateToAsyncWithPage(null, 2);
                            }
                        }
                    }
                    IsBusy = false;
                });
            }
        }

        public CapNhatViPhamViewModel(INavigationService navigationService) : base(navigationService)
        {
            placeLoaiViPham = "Chọn loại vi phạm";
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Not awaited, so the type list may fill in after navigation has finished.
            GetLoaiViPham();
            if (parameters.ContainsKey(CapNhatViPhamViewModel.ParamModelViPham))
            {
                var tmp = parameters[CapNhatViPhamViewModel.ParamModelViPham] as ListTraCuuViPham;
                if (tmp != null)
                {
                    // A new object is built from three fields, so later use works on this copy
                    // rather than the caller's instance.
                    _viPham = new ListTraCuuViPham()
                    {
                        LoaiViPhamID = tmp.LoaiViPhamID,
                        ViPhamID = tmp.ViPhamID,
                        TenLoaiViPham = tmp.TenLoaiViPham,
                    };
                }
            }
            if (parameters.ContainsKey(CapNhatViPhamViewModel.ParamIsChiTiet))
            {
                isChiTiet = true;
                // In the detail flow the same model key is read again, this time as a
                // ViPhamDetail; if that cast succeeds, its copy replaces the one made above.
                var tmp = parameters[CapNhatViPhamViewModel.ParamModelViPham] as ViPhamDetail;
                if (tmp != null)
                {
                    _viPham = new ListTraCuuViPham()
                    {
                        LoaiViPhamID = tmp.LoaiViPhamID,
                        ViPhamID = tmp.ViPhamID,
                        TenLoaiViPham = tmp.TenLoaiViPham,
                    };
                }
            }
            // Replaces the constructor's default prompt; it becomes null when no record was
            // passed.
            placeLoaiViPham = _viPham?.TenLoaiViPham;

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Fire-and-forget loader; errors are only written to the console, and a null result leaves
        /// the earlier list unchanged.
        /// </summary>
        private async void GetLoaiViPham()
        {
            try
            {
                var lst = await App._connectAPI.GetLoaiViPham("1,2,4", null);
                if (lst != null)
                {
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>(lst);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}

using Acr.UserDialogs;
using JalleVia.Commons;
using JalleVia.Interfaces;
using JalleVia.Models.VPTT;
using NugetNavigation;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalleVia.ViewModels.VPTT.BaoCaoViPham
{
    public class ViPhamAddViewModel : ViewModelBase
    {
        private BaoCaoViPhamModel Baocao;

        string _thongTin;
        public string ThongTin
        {
            get { return _thongTin; }
            set { SetProperty(ref _thongTin, value); }
        }

        private string _destFile = string.Empty;
        string _noiDung;
        public string NoiDung
        {
            get { return _noiDung; }
            set { SetProperty(ref _noiDung, value); }
        }
        public ViPhamAddViewModel(INavigationService navigationService) : base(navigationService)
        {
            Baocao = new BaoCaoViPhamModel();
            DanhSachMedia = new System.Collections.ObjectModel.ObservableCollection<CameraModel>();
            AddPic(0);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Return)
                return base.OnNavigationAsync(parameters, navigationType);

            GetPhuong();
            GetLoaiViPham();
            DependencyService.Get<ISettingPrompt>().Location();

            return base.OnNavigationAsync(parameters, navigationType);
        }

        System.Collections.ObjectModel.ObservableCollection<CameraModel> _danhSachMedia;
        public System.Collections.ObjectModel.ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        CameraModel _itemMedia;
        public CameraModel ItemMedia
        {
            get { return _itemMedia; }
            set
            {
                SetProperty(ref _itemMedia, value);
                if (value == null)
                    return;
                CameraSelect();
            }
        }

        public System.Windows.Input.ICommand XemTapTin
        {
            get
            {
                return new Xamarin.Forms.Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    NavigationParameters param = new NavigationParameters();

                    List<string> MediaPath = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        string[] dsTep = tep.Split('@');
                        foreach (string item in dsTep)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                MediaPath.Add(App._connectAPI.Url_Web + item);
                            }
                        }
                    }

                    param.Add("ImgURL", MediaPath);
                    param.Add("Loai", "Link");
                    param.Add("Pos", 0);

                    await NavigationService.NavigateToAsync(typeof(JalleVia.ViewModels.Modal.Modal_ViewMediaViewModel), param);
                    IsBusy = false;
                });
            }
        }
        private void CameraSelect()
        {
            if (ItemMedia.IsUpload)
            {
                ItemMedia = null;
                return;
            }

            if (ItemMedia.IMGShow != "camera.png")
            {
                OptionCamera(ItemMedia.PicID);
            }
            else
            {
                Cam(ItemMedia.PicID);
            }
            ItemMedia = null;
        }

        public Xamarin.Forms.Command MediaSelect
        {
            get
            {
                return new Xamarin.Forms.Command<CameraModel>((ItemMedia) =>
                {
                    if (ItemMedia.IsUpload)
                        return;

                    if (ItemMedia.IMGShow != "camera.png")
                    {
                        OptionCamera(ItemMedia.PicID);
                    }
                    else
                    {
                        Cam(ItemMedia.PicID);
                    }
                });
            }
        }

        private async void OptionCamera(int picid)
        {
            var option = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, new string[] { "Xem", "Xóa" });
            switch (option)
            {
                case "Xem":
                    XemMedia(picid);
                    break;
                case "Xóa":
                    XoaMedia(picid);
                    break;
                case "Hủy":
                    break;
            }
        }

        private async void Cam(int picid)
        {
            var option = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, new string[] { "Chụp hình", "Quay phim", "Album" });
            switch (option)
            {
                case "Chụp hình":
                    TakePhoto(picid);
                    break;
                case "Quay phim":
                    TakeVideo(picid);
                    break;
                case "Album":
                    PhotoAlbum(picid);
                    break;
                case "Hủy":
                    break;
            }
        }

        private async void TakePhoto(int picid)
        {
            try
            {
                MediaFile CamRes = await App._common.TakePhoto();

                if (CamRes != null)
                {
                    AddPic(picid);
                    foreach (CameraModel item in DanhSachMedia)
                    {
                        if (item.PicID == picid)
                        {
                            item.IsUpload = true;
                            var postFile = await App._connectAPI.UploadFile(CamRes.Path);
                            if (!string.IsNullOrEmpty(postFile))
                            {
                                item.IMGShow = App._connectAPI.Url_Web + postFile.Substring(1, postFile.Length - 1);
                                item.UrlIMG = postFile.Substring(1, postFile.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                DanhSachMedia.Remove(item);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async void PhotoAlbum(int picid)
        {
            try
            {
                MediaFile CamRes = await App._common.PickPhoto();

                if (CamRes != null)
                {
                    AddPic(picid);
                    foreach (CameraModel item in DanhSachMedia)
                    {
                        if (item.PicID == picid)
                        {
                            item.IsUpload = true;
                            var postFile = await App._connectAPI.UploadFile(CamRes.Path);
                            if (!string.IsNullOrEmpty(postFile))
                            {
                                item.IMGShow = App._connectAPI.Url_Web + postFile.Substring(1, postFile.Length - 1);
                                item.UrlIMG = postFile.Substring(1, postFile.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                DanhSachMedia.Remove(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private async void TakeVideo(int picid)
        {
            try
            {
                _destFile = CreateDirectoryHelper.CreateNewVideoPath();
                MediaFile VideoRes = await App._common.TakeVideo();
                if (VideoRes != null)
                {
                    AddPic(picid);
                    foreach (CameraModel item in DanhSachMedia)
                    {
                        if (item.PicID == picid)
                        {
                            item.IsUpload = true;
                            var compressVideo = await App._dependency.MobileFeature().CompressVideo(VideoRes.Path, _destFile);

                            var path = compressVideo ? _destFile : VideoRes.Path;

                            var postFile = await App._connectAPI.UploadFile(path, "Video", true);
                            if (!string.IsNullOrEmpty(postFile))
                            {
                                item.IMGShow = "VideoClip.png";
                                item.UrlIMG = postFile.Substring(1, postFile.Length - 2);
                                item.IsUpload = false;
                            }
                            else
                            {
                                DanhSachMedia.Remove(item);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var failed = DanhSachMedia.FirstOrDefault(x => x.PicID == picid && x.IsUpload);
                if (failed != null)
                    failed.IsUpload = false;
                new Common().Alert("Thông Báo", "Không thể tải video lên, vui lòng thử lại", "Đóng");
            }
        }

        private async void XemMedia(int picid)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            NavigationParameters param = new NavigationParameters();

            List<string> MediaPath = new List<string>();
            if (DanhSachMedia != null)
            {
                foreach (CameraModel item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.UrlIMG))
                    {
                        MediaPath.Add(App._connectAPI.Url_Web + item.UrlIMG);
                    }
                }
            }

            param.Add("ImgURL", MediaPath);
            param.Add("Loai", "Link");
            param.Add("Pos", picid - 1);
            await NavigationService.NavigateToAsync(typeof(JalleVia.ViewModels.Modal.Modal_ViewMediaViewModel), param);
            IsBusy = false;
        }

        private void XoaMedia(int picid)
        {
            for (int i = 0; i < DanhSachMedia?.Count; i++)
            {
                if (DanhSachMedia?.Count == 3 && !string.IsNullOrEmpty(DanhSachMedia.LastOrDefault().UrlIMG))
                {
                    if (DanhSachMedia[i].PicID == picid)
                    {
                        DanhSachMedia.RemoveAt(i);
                        AddPic(picid);
                    }
                }
                else
                {
                    if (DanhSachMedia[i].PicID == picid)
                    {
                        DanhSachMedia.RemoveAt(i);
                    }
                }

                DanhSachMedia[i].PicID = i + 1;
            }
        }
        private void AddPic(int picid)
        {
            picid++;
            if (DanhSachMedia.Count == 3)
                return;
            DanhSachMedia.Add(new CameraModel { PicID = picid, IMGShow = "camera.png" });
        }



        System.Collections.ObjectModel.ObservableCollection<ListPhuong> _dmPhuongs;
        public System.Collections.ObjectModel.ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get { return _phuongItem; }
            set
            {
                SetProperty(ref _phuongItem, value);
                if (value == null)
                    return;

                ChonPhuong(null);
            }
        }

        ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get { return _duongItem; }
            set
            {
                SetProperty(ref _duongItem, value);
                if (value == null)
                    return;
                ChonDuong();
            }
        }

        System.Collections.ObjectModel.ObservableCollection<ListDuong> _dmDuongs;
        public System.Collections.ObjectModel.ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value); }
        }

        string _diaDiem;
        public string DiaDiem
        {
            get { return _diaDiem; }
            set { SetProperty(ref _diaDiem, value); }
        }

        System.Collections.ObjectModel.ObservableCollection<GeoLocationRecive> _dsDuongPhuong;
        public System.Collections.ObjectModel.ObservableCollection<GeoLocationRecive> DSDuongPhuong
        {
            get { return _dsDuongPhuong; }
            set { SetProperty(ref _dsDuongPhuong, value); }
        }
        GeoLocationReciveClass GeoLocationClass { get; set; }
        private async Task<System.Collections.ObjectModel.ObservableCollection<GeoLocationRecive>> GetLocationAsync()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 50;
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                if (locator != null)
                {
                    Baocao.GPS_lat = position.Latitude;
                    Baocao.GPS_lng = position.Longitude;
                    var data = await App._connectAPI.GetLocation(position.Latitude.ToString(), position.Longitude.ToString());
                    if (data != null)
                    {
                        GeoLocationClass = data;
                        return GeoLocationClass.ListDuongPhuong;
                    }
                    return null;
                }
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }
        private async void GetPhuong()
        {
            try
            {
                var data = await App._connectAPI.GetPhuong();
                if (data != null)
                {
                    DmPhuongs = data;

                    System.Collections.ObjectModel.ObservableCollection<GeoLocationRecive> geoLocationReciveCountry = await GetLocationAsync();

                    foreach (var item in DmPhuongs)
                    {
                        if (item.PhuongID == geoLocationReciveCountry?[0].MaPhuong)
                        {
                            PhuongItem = item;

                            await Task.Delay(500);
                            ChonPhuong(geoLocationReciveCountry[0].ChonDuongID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void ChonPhuong(int? duongid)
        {
            try
            {
                if (PhuongItem != null)
                {
                    Baocao.PhuongID = PhuongItem.PhuongID;
                    Baocao.TenPhuong = PhuongItem.TenPhuong;
                    Baocao.TenDuong = null;
                    PhuongDaChon(PhuongItem.PhuongID, duongid);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void ChonDuong()
        {
            try
            {
                if (DuongItem != null)
                {
                    Baocao.DuongID = DuongItem.DuongID;
                    Baocao.TenDuong =  DuongItem.TenDuong;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private async void PhuongDaChon(int? phuongId, int? duongid)
        {
            try
            {
                var data = await App._connectAPI.GetDuong(phuongId.ToString());
                if (data != null)
                {
                    DmDuongs = data;

                    if (duongid.HasValue)
                        foreach (var item in DmDuongs)
                        {
                            if (item.DuongID == duongid)
                            {
                                DuongItem = item;
                            }
                        }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        System.Collections.ObjectModel.ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public System.Collections.ObjectModel.ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }
        ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get { return _itemHanhVi; }
            set { SetProperty(ref _itemHanhVi, value); }
        }

        public Xamarin.Forms.Command ItemSelected
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    if (ItemHanhVi != null)
                    {
                        SelectItemHanhVi();
                    }
                });
            }
        }

        private void SelectItemHanhVi()
        {
            try
            {
                if (ItemHanhVi.LoaiViPhamID.ToString() != Baocao.LoaiViPhamID)
                {
                    foreach (ListLoaiViPham ItemCheck in DmLoaiViPham)
                    {
                        if (ItemCheck.LoaiViPhamID.ToString() == Baocao.LoaiViPhamID)
                        {
                            ItemCheck.Color = "White";
                            ItemCheck.ColorTextHanhVi = Color.Gray;
                            ItemCheck.Icon = CheckIcon(ItemCheck.Icon, true);
                            ItemCheck.IsSelected = false;

                            break;
                        }
                    }
                }

                foreach (ListLoaiViPham item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            item.Icon = CheckIcon(item.Icon, true);

                            Baocao.LoaiViPhamID = item.LoaiViPhamID.ToString();
                            Baocao.TenLoaiViPham = item.TenLoaiViPham;
                        }
                        else
                        {
                            item.Color = "White";
                            item.ColorTextHanhVi = Color.Gray;
                            item.Icon = CheckIcon(item.Icon, true);

                            Baocao.LoaiViPhamID = string.Empty;
                            Baocao.TenLoaiViPham = string.Empty;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private async void GetLoaiViPham()
        {
            try
            {
                var data = await App._connectAPI.GetLoaiViPham("1,2,4");
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        item.Icon = CheckIcon(item.LoaiViPhamID.ToString(), false);
                    }
                }
                DmLoaiViPham = new System.Collections.ObjectModel.ObservableCollection<ListLoaiViPham>(data);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public Xamarin.Forms.Command GuiTin
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    PostDataToServer();
                });
            }
        }
        private async void PostDataToServer()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            ICommon _common = new Common();

            try
            {
                if (DanhSachMedia.Count == 1)
                {
                    Baocao.URL1 = DanhSachMedia[0].UrlIMG;
                }
                else if (DanhSachMedia.Count == 2)
                {
                    Baocao.URL1 = DanhSachMedia[0].UrlIMG;
                    Baocao.URL2 = DanhSachMedia[1].UrlIMG;
                }
                else
                {
                    Baocao.URL1 = DanhSachMedia[0].UrlIMG;
                    Baocao.URL2 = DanhSachMedia[1].UrlIMG;
                    Baocao.URL3 = DanhSachMedia[2].UrlIMG;
                }

                Baocao.SoNha = DiaDiem;
                Baocao.ViTriLocation = DiaDiem + ", " + Baocao.TenDuong + ", " + Baocao.TenPhuong + ", Quận Bình Thạnh";
                Baocao.DienThoaiNguoiPhanAnh = ThongTin;
                Baocao.NoiDungPhanAnh = NoiDung;
                Baocao.Imei = await _common.GetImei();
                if (Baocao.LoaiViPhamID != null && Baocao.TenLoaiViPham != null)
                {
                    Baocao.LoaiViPhamID = Baocao.LoaiViPhamID.Trim(',');
                    Baocao.TenLoaiViPham = Baocao.TenLoaiViPham.Trim(',');
                }
                Baocao.LoaiPADT = "1";

                if (string.IsNullOrEmpty(Baocao.URL1) || Baocao.URL1 == "")
                {
                    _common.Alert("Thông Báo", "Vui lòng thực hiện ít nhất 1 hình hoặc video", "Đóng");
                    IsBusy = false;
                    return;
                }

                if (string.IsNullOrEmpty(Baocao.SoNha) || Baocao.SoNha == "")
                {
                    _common.Alert("Thông Báo", "Vui lòng nhập số nhà hoặc địa điểm vi phạm", "Đóng");
                    IsBusy = false;
                    return;
                }

                if (string.IsNullOrEmpty(Baocao.TenPhuong) || Baocao.TenPhuong == "")
                {
                    _common.Alert("Thông Báo", "Vui lòng chọn phường", "Đóng");
                    IsBusy = false;
                    return;
                }

                if (string.IsNullOrEmpty(Baocao.TenDuong) || Baocao.TenDuong == "")
                {
                    _common.Alert("Thông Báo", "Vui lòng chọn đường", "Đóng");
                    IsBusy = false;
                    return;
                }

                if (string.IsNullOrEmpty(Baocao.LoaiViPhamID) || Baocao.LoaiViPhamID == "")
                {
                    _common.Alert("Thông Báo", "Vui lòng chọn hành vi vi phạm", "Đóng");
                    IsBusy = false;
                    return;
                }

                _common.ShowLoading("Đang xử lý");
                var data = await App._connectAPI.PostViPham(Baocao);
                if (data != null)
                {
                    _common.HideLoading();
                    _common.Alert("Thông Báo", data[0].ThongBao, "Đóng");
                    await NavigationService.NavigateToAsyncWithPage(typeof(ViPhamDaGuiViewModel), null, 1);
                }
                else
                {
                    _common.HideLoading();
                }
            }
            catch (Exception e)
            {
                _common.HideLoading();
                Console.WriteLine(e);
                IsBusy = false;
                return;
            }

            IsBusy = false;
        }

        string CheckIcon(string param, bool isCheck = false)
        {
            string result = string.Empty;
            try
            {
                if (isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            result = "Road_White.png";
                            break;
                        case "Trash.png":
                            result = "Trash_White.png";
                            break;
                        case "Build.png":
                            result = "Build_White.png"; ;
                            break;
                        case "Road_White.png":
                            result = "Road.png";
                            break;
                        case "Trash_White.png":
                            result = "Trash.png";
                            break;
                        case "Build_White.png":
                            result = "Build.png"; ;
                            break;
                        default:
                            result = "Trash_White.png";
                            break;
                    }
                    return result;
                }

                switch (param)
                {
                    case "1":
                        result = "Trash.png";
                        break;
                    case "2":
                        result = "Road.png";
                        break;
                    case "3":
                        result = "Build.png"; ;
                        break;
                    default:
                        result = "Trash.png";
                        break;
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

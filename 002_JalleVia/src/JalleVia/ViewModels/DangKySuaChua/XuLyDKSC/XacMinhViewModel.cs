/*
 * Verification form for one DKSC record. On new navigation the passed "Model" becomes
 * thongtincongtrinh. On back navigation a returned "Model" goes to ConvertModel, which rebuilds
 * the attachment list and summary text from it. Photos or files the user adds are uploaded at once
 * and collected in LstFile.ListTapTin; LstFile_Temp points to the same object, so uploads and
 * deletions share one list. ClickSave joins the uploaded URLs into XacMinh.FileXacMinh, and
 * PostXacMinh fills the rest of XacMinh, posts it, pushes notifications to the returned tokens and
 * navigates to TraCuuDKSC_All.
 */
using JalleVia.Commons;
using JalleVia.Commons.Settings;
using JalleVia.Constants;
using JalleVia.Models;
using JalleVia.Resources;
using JalleVia.Services;
using JalleVia.Services.DangKySuaChua;
using JalleVia.Views;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JalleVia.ViewModels.DangKySuaChua.XuLyDKSC
{
    public class XacMinhViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at 80, the same height SetHeightListFile uses for an empty list.
        /// </summary>
        private int _heightListFile = 80;
        private DMThongTinCongTrinhModel _thongtincongtrinh;
        /// <summary>
        /// Holds the model received on back navigation. ConvertModel reads from it.
        /// </summary>
        private DMThongTinCongTrinhModel _thongtincongtrinh_Main;
        private XacMinh _XacMinh;
        private FileDinhKen _lstFile;

        public XacMinh XacMinh
        {
            get { return _XacMinh; }
            set
            {
                SetProperty(ref _XacMinh, value);
            }
        }

        public DMThongTinCongTrinhModel thongtincongtrinh
        {
            get { return _thongtincongtrinh; }
            set
            {
                SetProperty(ref _thongtincongtrinh, value);
            }
        }

        public FileDinhKen LstFile
        {
            get { return _lstFile; }
            set
            {
                SetProperty(ref _lstFile, value);
                // Keeps LstFile_Temp on the same reference, so UploadFile and FilePicker_Deleted
                // change the object the view is bound to.
                LstFile_Temp = _lstFile;
            }
        }

        private FileDinhKen LstFile_Temp { get; set; }

        public int HeightListFile
        {
            get { return _heightListFile; }
            set { SetProperty(ref _heightListFile, value); }
        }

        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<Camera_FilePicker>(obj =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (obj != null)
                    {
                        XemMedia(obj.PicID, thongtincongtrinh.fileDinhKems);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command ClickShowFile
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    thongtincongtrinh.IsShowItemFile = !thongtincongtrinh.IsShowItemFile;
                    IsBusy = false;
                });
            }
        }

        public Command SelectDMFile
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    SelectOption(LstFile);
                    IsBusy = false;
                });
            }
        }

        public Command ClickSave
        {
            get
            {
                return new Command(async () =>
                {
                    bool _valid = true;

                    // Rebuilds FileXacMinh from scratch. Each URL has the Url_Web prefix removed
                    // and '☺' appended, so with Url_Web "X/", the items "X/a.jpg" and "X/b.jpg"
                    // give "a.jpg☺b.jpg☺". With no files, FileXacMinh keeps its earlier value.
                    if (_lstFile.ListTapTin != null)
                    {
                        if (_lstFile.ListTapTin?.Count > 0)
                        {
                            XacMinh.FileXacMinh = "";
                            foreach (var itemTapTin in _lstFile.ListTapTin)
                            {
                                XacMinh.FileXacMinh += itemTapTin?.UrlIMG.Replace(_connectAPI.Url_Web, "") + "☺";
                            }
                        }
                    }

                    if (!_valid)
                    {
                        _common.Toast("Vui lòng gửi đầy đủ hồ sơ đính kèm !", 2000, 3, "#FF0000");
                        IsBusy = false;
                        _common.HideLoading();
                        return;
                    }

                    await PostXacMinh();
                });
            }
        }

        public Command ClickThayDoiTT_DKSC
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var _navigationParams = new NavigationParameters();
                    _navigationParams.Add("Model", thongtincongtrinh);
                    await NavigationService.NavigateAsync(new Uri("/EditTT_DKSC", UriKind.Relative), _navigationParams);
                    IsBusy = false;
                });
            }
        }

        public XacMinhViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            XacMinh = new XacMinh();
            LstFile = new JalleVia.Models.FileDinhKen()
            {
                ID = 1,
                keyID = "1",
                TenFile = "Tập tin đính kèm khi xác minh (nếu có...)",
                ListTapTin = new List<Camera_FilePicker>(),
                IsUpload = false

            };
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            try
            {
                // Back navigation merges the returned model through ConvertModel. New navigation
                // replaces thongtincongtrinh outright. Other modes change nothing.
                if (parameters.GetNavigationMode() == NavigationMode.Back)
                {
                    if (parameters.ContainsKey("Model"))
                    {
                        _thongtincongtrinh_Main = (DMThongTinCongTrinhModel)parameters["Model"];
                        ConvertModel();
                    }
                }
                if (parameters.GetNavigationMode() == NavigationMode.New)
                {
                    if (parameters.ContainsKey("Model"))
                    {
                        thongtincongtrinh = (DMThongTinCongTrinhModel)(parameters["Model"]);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        public void ConvertModel()
        {
            // When FileHTCT is null or empty, the returned model is ignored completely.
            if (!string.IsNullOrEmpty(_thongtincongtrinh_Main.FileHTCT))
            {
                thongtincongtrinh = _thongtincongtrinh;
                // Splits on '☺' and skips empty pieces, numbering PicID only over the kept items.
                // "a/x.jpg☺b/y.png☺" gives PicID 0 and 1 with IMGShow "x.jpg" and "y.png".
                string[] str = _thongtincongtrinh_Main.FileHTCT.Split('☺');
                List<Camera_FilePicker> _listFile = new List<Camera_FilePicker>();
                int picId = 0;
                foreach (string item in str)
                {
                    if (item != "")
                    {
                        _listFile.Add(new Camera_FilePicker()
                        {
                            PicID = picId,
                            UrlIMG = _connectAPI.Url_Web + item.TrimStart('/'),
                            IMGShow = item.Split('/').Last(),
                        });
                        picId++;
                    }
                }
                thongtincongtrinh.fileDinhKems = _listFile;
                // The sender and location lines are rebuilt from the returned model, not from the
                // current one.
                thongtincongtrinh.TTNguoiGui = _thongtincongtrinh_Main?.TenNguoiGui + " (" + _thongtincongtrinh_Main?.SdtNguoiGui + ") ";
                thongtincongtrinh.TTVitri = _thongtincongtrinh_Main?.LoDatSo + ", " + _thongtincongtrinh_Main?.TenDuong + ", " + _thongtincongtrinh_Main?.TenPhuongXa + ", với diện tích là " + _thongtincongtrinh_Main.DienTich + " mét vuông.";
            }
        }

        public async Task PostXacMinh()
        {
            // The loading overlay is hidden on both the success path and the failure path below.
            _common.ShowLoading("Đang lưu...");
            try
            {
                XacMinh.CongTrinhID = thongtincongtrinh.CongTrinhID;
                // UserID goes through its string form and long.Parse. A non-numeric value throws
                // and ends in the failure toast.
                XacMinh.NguoiXacMinhID = long.Parse(_appSetting.UserID.ToString());
                XacMinh.TenNguoiXacMinh = _appSetting.FullName;
                // Local device time is used as the verification date.
                XacMinh.NgayXacMinh = DateTime.Now;
                XacMinh.LoDatSo = thongtincongtrinh.LoDatSo;
                XacMinh.DienTich = thongtincongtrinh.DienTich;
                XacMinh.PhuongID = thongtincongtrinh.PhuongXaID;
                XacMinh.TenPhuong = thongtincongtrinh.TenPhuongXa;
                XacMinh.DuongID = thongtincongtrinh.DuongID;
                XacMinh.TenDuong = thongtincongtrinh.TenDuong;

                var _data = await _connectAPI.ThongTinCongTrinh_XacMinh(XacMinh);

                if (_data != null && _data?.Count > 0)
                {
                    string _title = "Thông báo";
                    // The body comes from the first returned item's thongBao, but the tokens are
                    // taken from all items.
                    string _body = _data.FirstOrDefault().thongBao;

                    var _listToken = new List<string>();
                    foreach (var item in _data)
                    {
                        _listToken.Add(item.token);
                    }
                    await _connectAPI.PushNotifiAsync(_listToken, _title, _body, thongtincongtrinh.CongTrinhID.ToString(), "DKSC");
                }

                var navigationParameters = new NavigationParameters();
                navigationParameters.Add("Model", "XM");
                // Prism relative navigation: each "../" removes one page from the stack before
                // TraCuuDKSC_All is pushed with "XM" as its "Model".
                await NavigationService.NavigateAsync("../../TraCuuDKSC_All", navigationParameters);

                _common.HideLoading();
            }
            catch (Exception ex)
            {
                // On failure the user stays on this form, so the entered data can be saved again.
                _common.HideLoading();
                _common.Toast("Lưu không thành công", 2000, 2);
                System.Diagnostics.Debugger.Break();
            }
        }

        private async void XemMedia(int pos, List<Camera_FilePicker> camera_FilePicker)
        {
            var _navigationParam = new NavigationParameters();
            var _listUri = new List<string>();
            foreach (var item in camera_FilePicker)
            {
                // Items from ConvertModel already start with Url_Web, while uploaded items are
                // relative. This check keeps the prefix from being added twice.
                _listUri.Add(item.UrlIMG.StartsWith(_connectAPI.Url_Web) ? item.UrlIMG : _connectAPI.Url_Web + item.UrlIMG.TrimStart('/'));
            }

            _navigationParam.Add("ImgURL", _listUri);
            _navigationParam.Add("Pos", pos);

            await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), _navigationParam);
        }

        private async void SelectOption(FileDinhKen file)
        {
            // Only the second label differs by platform, and both labels lead to SelectFile.
            string[] _title = Device.RuntimePlatform == Device.iOS
                ? new string[] { "Chụp hình", "Album" }
                : new string[] { "Chụp hình", "Tập tin" };

            // Cancel or dismissing the sheet returns a value that matches no case, so nothing
            // happens.
            string action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, _title);

            switch (action)
            {
                case "Chụp hình":
                    TakePhoto(file);
                    break;

                case "Album":
                case "Tập tin":
                    SelectFile(file);
                    break;
            }
        }

        private async void TakePhoto(FileDinhKen file)
        {
            try
            {
                var foto = await _common.TakePhoto();
                if (foto != null)
                {
                    // IsUpload is true while the upload is awaited. A new list copy is then
                    // assigned, so the binding sees a new reference.
                    var model = LstFile;
                    model.IsUpload = true;
                    var _file = await UploadFile(file, foto.Path, false);
                    model.IsUpload = false;
                    model.ListTapTin = new List<Camera_FilePicker>(_file);

                    SetHeightListFile();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private async void SelectFile(FileDinhKen file)
        {
            try
            {
                // Picked items are uploaded one after another. Each UploadFile call returns the
                // same growing list, so after the loop _file holds every entry.
                var foto = await _common.PickMultiPhotosAsync();
                if (foto != null)
                {
                    LstFile.IsUpload = true;
                    List<Camera_FilePicker> _file = new List<Camera_FilePicker>();
                    foreach (var item in foto)
                    {
                        if (item != null)
                        {
                            _file = await UploadFile(file, item.Path, false, null, item.DataArray);
                        }
                    }
                    LstFile.IsUpload = false;
                    LstFile.ListTapTin = new List<Camera_FilePicker>(_file);

                    SetHeightListFile();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Removes the entry at the index given by file.ID, then lowers every later ID by one, so
        /// each ID equals its position again. For example, IDs 0,1,2 with 1 deleted leave 0,1. A
        /// new list copy is then assigned to refresh the view.
        /// </summary>
        public ICommand FilePicker_Deleted
        {
            get
            {
                return new Command<Camera_FilePicker>((file) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var _ = file.PicID;
                    var _file = LstFile_Temp;
                    if (_file != null && _file.ListTapTin != null && _file.ListTapTin.Count > 0)
                    {
                        var _pos = file.ID;
                        _file.ListTapTin.RemoveAt(_pos);

                        for (int i = 0; i < _file.ListTapTin.Count; i++)
                        {
                            if (_file.ListTapTin[i].ID < _pos) continue;
                            _file.ListTapTin[i].ID -= 1;
                        }
                    }
                    LstFile.ListTapTin = new List<Camera_FilePicker>(_file.ListTapTin);
                    IsBusy = false;
                });
            }
        }

        private async Task<List<Camera_FilePicker>> UploadFile(FileDinhKen file, string pathFile, bool isFile, string typeFile = null, byte[] data = null)
        {
            // A new entry gets the current count as its ID, so it matches its index. With two
            // items already stored, the new one gets ID 2.
            int idFile = 0;
            var _file = LstFile_Temp;
            try
            {
                if (_file.ListTapTin?.Count > 0)
                {

                    idFile = _file.ListTapTin?.Count ?? idFile;
                }
                else
                {
                    // A null or empty list is replaced with a fresh list before anything is
                    // appended.
                    _file.ListTapTin = new List<Camera_FilePicker>();
                }

                var _result = await _connectAPI.UploadFile(pathFile, "DKSC", isFile, data);
                if (!string.IsNullOrEmpty(_result))
                {
                    // Removes every backslash-quote-tilde sequence from the server reply. It then
                    // drops the first and last characters for a file, or only the first character
                    // for a photo.
                    _result = _result.Replace("\\\"~", "");
                    var _urlFormat = (isFile)
                        ? _result.Substring(1, _result.Length - 2)
                        : _result.Substring(1, _result.Length - 1);

                    _file.ListTapTin.Add(new Camera_FilePicker()
                    {
                        PicID = file.ID,
                        ID = idFile,
                        IMGShow = isFile ? "fileType.png" : pathFile,
                        UrlIMG = _urlFormat,
                        IsFile = isFile,
                    });
                }
                else
                {
                    // A failed upload leaves the list unchanged, and the unchanged list is still
                    // returned.
                    _common.Toast("Tải tập tin không thành công", 2000, 2);
                }

                return _file.ListTapTin;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // Exceptions are reported to App Center, and the list is returned as it stands so
                // callers can go on.
                return _file.ListTapTin;
            }
        }

        private void SetHeightListFile()
        {
            int _height = 0;

            // The height is 150 when at least one file is present, and 80 otherwise. It is written
            // to LstFile.HeightItem.
            _height += (_lstFile.ListTapTin != null && _lstFile.ListTapTin.Count > 0) ? 150 : 80;

            LstFile.HeightItem = _height;
        }
    }
}

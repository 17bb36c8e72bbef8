/*
 * Detail screen for one DKSC record. OnNavigatedTo takes a "Model" or a "CongTrinhID" parameter,
 * keeps the ID in _CongTrinhID, and InitData loads Detail and quaTrinhGiaiQuyet from _connectAPI.
 * The commands open other pages with Detail, toggle the two attachment sections, open the media
 * viewer, or approve the record. Approval asks for confirmation, posts it, pushes a notification
 * to the returned tokens and then reloads the data. Every command checks and sets IsBusy, so a
 * second tap is dropped while one is still running.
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
using Xamarin.Forms;

namespace JalleVia.ViewModels.DangKySuaChua.TraCuuDKSC
{
    public class ChiTietDKSCViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts at "1". ChonLoaiChiTiet replaces it with whatever string the view passes as the
        /// command parameter.
        /// </summary>
        private string _loaichitiet = "1";

        /// <summary>
        /// Kept as a string. It is written only in OnNavigatedTo and read by InitData, so it must
        /// be set before any load.
        /// </summary>
        private string _CongTrinhID;
        /// <summary>
        /// True only when the role read in the constructor is "DKSuaChua_LD". InitData can turn it
        /// off, and nothing in this class turns it back on.
        /// </summary>
        private bool _isLanhDao;
        private DMThongTinCongTrinhModel _detail;
        private List<DanhSachQuaTrinhModel> _quaTrinhGiaiQuyet;
        private Model_Module _model_Module;

        public Model_Module model_Module
        {
            get { return _model_Module; }
            set { SetProperty(ref _model_Module, value); }
        }

        public string LoaiChiTiet
        {
            get { return _loaichitiet; }
            set { SetProperty(ref _loaichitiet, value); }
        }

        public bool IsLanhDao
        {
            get { return _isLanhDao; }
            set { SetProperty(ref _isLanhDao, value); }
        }

        public DMThongTinCongTrinhModel Detail
        {
            get { return _detail; }
            set { SetProperty(ref _detail, value); }
        }

        public List<DanhSachQuaTrinhModel> quaTrinhGiaiQuyet
        {
            get { return _quaTrinhGiaiQuyet; }
            set { SetProperty(ref _quaTrinhGiaiQuyet, value); }
        }

        /// <summary>
        /// Hẹn xác minh
        /// </summary>
        public Command HenXacMinh
        {
            get
            {
                // Each read of the property builds a new Command. The IsBusy check makes a second
                // tap a no-op while the navigation is still awaited.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var _navigationParams = new NavigationParameters();
                    _navigationParams.Add("Model", Detail);
                    await NavigationService.NavigateAsync(new Uri("/HenXacMinh", UriKind.Relative), _navigationParams);
                    IsBusy = false;
                });
            }
        }

        public Command GoDuyet
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    try
                    {
                        // Only an explicit true from the confirmation dialog goes on to the server
                        // call.
                        var _item = await _common.Confirm("Thông báo", "Xác nhận duyệt cho đăng ký sửa chữa này?", "Đồng ý", "Hủy");
                        if (_item)
                        {
                            var _data = new Duyet_Resuilt()
                            {
                                CongTrinhID = Detail.CongTrinhID,
                                FullName = _appSetting.FullName,
                                UserID = _appSetting.UserID
                            };
                            // The result is a list whose items each carry a token. If the call
                            // throws, the catch below handles it and nothing is sent.
                            var _acepted = await _connectAPI.DuyetCongTrinh(_data);

                            // A null or empty result means nothing is sent and the data is not
                            // reloaded.
                            if (_acepted != null && _acepted?.Count > 0)
                            {
                                string _title = "Thông báo";
                                string _body = "Đăng ký sửa chữa của Ông/Bà đã được duyệt";

                                var _listToken = new List<string>();
                                foreach (var item in _acepted)
                                {
                                    _listToken.Add(item.token);
                                }
                                // Every returned token gets the same title and body, tagged with
                                // the record ID and "DKSC".
                                await _connectAPI.PushNotifiAsync(_listToken, _title, _body, Detail.CongTrinhID.ToString(), "DKSC");

                                // InitData is async void and is not awaited, so IsBusy is cleared
                                // before the reload finishes.
                                InitData();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debugger.Break();
                    }

                    // This runs after the try/catch, so IsBusy is also cleared when the approval
                    // throws.
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Đi xác minh
        /// </summary>
        public Command XacMinh
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var _navigationParams = new NavigationParameters();
                    _navigationParams.Add("Model", Detail);
                    await NavigationService.NavigateAsync(new Uri("/XacMinh", UriKind.Relative), _navigationParams);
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
                    // Flips the flag stored on the Detail model itself. Detail must already be
                    // loaded, or this throws.
                    Detail.IsShowItemFile = !Detail.IsShowItemFile;
                    IsBusy = false;
                });
            }
        }

        public Command ClickShowFile_XM
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    Detail.IsShowItemFile_XM = !Detail.IsShowItemFile_XM;
                    IsBusy = false;
                });
            }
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
                        // PicID is passed as the start position of the viewer, which gets the
                        // whole fileDinhKems list.
                        XemMedia(obj.PicID, Detail.fileDinhKems);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command TapTinDinhKiemXM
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
                        // Same as TapTinDinhKiem, but over the verification files in
                        // LstFileXacMinh.
                        XemMedia(obj.PicID, Detail.LstFileXacMinh);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command ChonLoaiChiTiet
        {
            get
            {
                return new Command<string>(id =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }

        public ChiTietDKSCViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService, common, appSettings)
        {
            IsLanhDao = _appSetting.RoleNameDKSC == "DKSuaChua_LD" ? true : false;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // "Model" wins over "CongTrinhID" when both are present. If the model is null, the
            // previous _CongTrinhID is kept and InitData still runs.
            if (parameters.ContainsKey("Model"))
            {
                try
                {
                    // A value of another type throws here and lands in the catch, so no load
                    // happens.
                    var model = (DMThongTinCongTrinhModel)parameters["Model"];
                    if (model != null)
                    {
                        _CongTrinhID = model.CongTrinhID.ToString();
                    }
                    InitData();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            else if (parameters.ContainsKey("CongTrinhID"))
            {
                _CongTrinhID = parameters["CongTrinhID"].ToString();
                InitData();
            }
        }

        public async void InitData()
        {
            try
            {
                // IsLoadingInit is cleared only on success. A null result or an exception leaves
                // it true and sets IsHaveData to false.
                IsHaveData = true;
                IsLoadingInit = true;
                var _data = await _connectAPI.ThongTinCongTrinh_DetailByCongTrinhID(_CongTrinhID);
                if (_data != null)
                {
                    Detail = _data.ChitietCongTrinh;
                    // A record with IDTinhTrang 4 removes the leader flag for this screen, even
                    // for a leader role.
                    if (Detail.IDTinhTrang == 4 && IsLanhDao)
                        IsLanhDao = false;

                    quaTrinhGiaiQuyet = _data.DanhSachQuaTrinh;
                    IsLoadingInit = false;
                }
                else
                {
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Builds absolute URLs by joining Url_Web with each UrlIMG minus its leading slashes. For
        /// example, "X/" and "/img/a.jpg" give "X/img/a.jpg". The viewer then opens at pos.
        /// </summary>
        private async void XemMedia(int pos, List<Camera_FilePicker> camera_FilePicker)
        {
            var _navigationParam = new NavigationParameters();
            var _listUri = new List<string>();
            foreach (var item in camera_FilePicker)
            {
                _listUri.Add(_connectAPI.Url_Web + item.UrlIMG.TrimStart('/'));
            }

            _navigationParam.Add("ImgURL", _listUri);
            _navigationParam.Add("Pos", pos);

            await NavigationService.NavigateAsync(new Uri("/Modal_ViewMedia", UriKind.Relative), _navigationParam);
        }
    }
}

/*
 * Backs a review screen for one SuaChuaResult record. On navigation it copies the record's fields
 * from the navigation parameters into bindable properties and into SuaChuaThamDinh_Results, then
 * loads the record's items (DMHangMuc) and the reason list (DanhMucLyDo_Results). The user rates
 * every item, captures photos or videos, and then confirms or rejects. Captured media goes through
 * UploadFile, which adds each file to DanhSachMedia at once, posts it, and then either stores the
 * returned URL or removes the entry; isLoadFile stays true while any entry is still uploading.
 * AcceptCommand and UnAcceptCommand both turn uploaded media into TepDinhKemResult lists and check
 * this shared state before opening their popups, and most commands use IsBusy as a re-entry guard.
 */
using MediaManager;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.ContentPages.PopupPages;
using QLXayDungModule.ContentPages.PopupPages.Media.OpenFiles;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using Rg.Plugins.Popup.Services;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Newtonsoft.Json;
using Path = System.IO.Path;

namespace QLXayDungModule.ContentPages.SuaChua
{
    /// <summary>
    /// View model for the review page. Its public string constants serve as navigation parameter
    /// keys read in OnNavigationAsync, and several also serve as the property names passed to
    /// SetProperty for change notification.
    /// </summary>
    class ThamDinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Services supplied by the constructor. configData provides the current user's identity
        /// and unit values, which are copied into every upload, attachment and confirmation
        /// request.
        /// </summary>
        private readonly IConfigData configData;
        private readonly IDangKySuaChuaDb dangKySuaChuaDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly IConfigUserDialog configUserDialog;

        private readonly IConfigFileManager configFileManager;

        private readonly IConfigPermission configPermission;

        private readonly IConfigMedia configMedia;

        private readonly IConfigHttpService configHttpService;

        private readonly IXacNhanCongTrinhServiceAPI confirmServiceAPI;

        /// <summary>
        /// Key whose presence alone makes OnNavigationAsync load data; without it the page keeps
        /// its empty defaults.
        /// </summary>
        public const string IsDataParam = "IsData";
        public const string KTIDParam = "KiemTraID";
        public const string IDParam = "ID";
        public const string SoGiayPhepParam = "SoGiayPhep";
        public const string ChuDauTuParam = "ChuDauTu";
        public const string ChuDauTuModelParam = "ChuDauTuModel";
        public const string NoiDungDangKyParam = "NoiDungDangKy";
        public const string TepDinhKemParam = "TepDinhKem";
        public const string LoaiTepDinhKemParam = "LoaiTepDinhKem";
        public const string LoaiViPhamParam = "LoaiViPham";
        public const string SoToParam = "SoTo";
        public const string SoThuaParam = "SoThua";
        public const string DiaChiParam = "DiaChi";
        public const string NgayKhoiCongParam = "NgayKhoiCong";
        public const string NgayHoanThanhParam = "NgayHoanThanh";
        public const string isPLParam = "IsTepDinhKemPL";
        public const string isHTParam = "IsTepDinhKemHT";
        public const string isTepParam = "TepDinhKem";
        public const string TuNgayParam = "TuNgay";
        public const string DenNgayParam = "DenNgay";
        public const string TrangThaiParam = "TrangThai";
        public const string DanhMucParam = "DanhMuc";
        public const string TongDatParam = "TongDat";
        public const string isReloadParam = "isReload";
        public const string phuongIdParam = "phuongId";
        public const string apIdParam = "ApId";
        public const string duongIdParam = "DuongId";
        public const string TepDinhKemlstParam = "ListTep";
        public const string TepDinhKemlst_2Param = "ListTep2";
        public const string FirtTitleParam = "FirtTittle";
        public const string SecondTitleParam = "SecondTittle";
        public const string IsWebParam = "IsWeb";
        public const string modelParam = "dataModelParam";

        private string _SoGiayPhep;
        public string SoGiayPhep { get => _SoGiayPhep; set => SetProperty(ref _SoGiayPhep, value, SoGiayPhepParam); }

        private string _ChuDauTu;
        public string ChuDauTu { get => _ChuDauTu; set => SetProperty(ref _ChuDauTu, value, ChuDauTuParam); }

        private string _DiaChi;
        public string DiaChi { get => _DiaChi; set => SetProperty(ref _DiaChi, value, DiaChiParam); }

        private string _SoTo;
        public string SoTo { get => _SoTo; set => SetProperty(ref _SoTo, value, SoToParam); }

        private string _SoThua;
        public string SoThua { get => _SoThua; set => SetProperty(ref _SoThua, value, SoThuaParam); }

        private string _NDDK;
        public string NDDK { get => _NDDK; set => SetProperty(ref _NDDK, value, "NDDK"); }

        private string _TepDinhKem;
        public string TepDinhKem { get => _TepDinhKem; set => SetProperty(ref _TepDinhKem, value, "TepDinhKem"); }

        private DateTime _NgayKhoiCong;
        public DateTime NgayKhoiCong { get => _NgayKhoiCong; set => SetProperty(ref _NgayKhoiCong, value, NgayKhoiCongParam); }

        private DateTime _NgayHoanThanh;
        public DateTime NgayHoanThanh { get => _NgayHoanThanh; set => SetProperty(ref _NgayHoanThanh, value, NgayHoanThanhParam); }

        private int _id;
        public int ID { get => _id; set => SetProperty(ref _id, value, IDParam); }

        private bool _IsTepDinhKemPL;
        public bool IsTepDinhKemPL { get => _IsTepDinhKemPL; set => SetProperty(ref _IsTepDinhKemPL, value, isPLParam); }

        private bool _IsTepDinhKemHT;
        public bool IsTepDinhKemHT { get => _IsTepDinhKemHT; set => SetProperty(ref _IsTepDinhKemHT, value, isHTParam); }

        private string _titleTep1;
        public string TitleTep1 { get => _titleTep1; set => SetProperty(ref _titleTep1, value, "TitleTep1"); }

        private string _titleTep2;
        public string TitleTep2 { get => _titleTep2; set => SetProperty(ref _titleTep2, value, "TitleTep2"); }

        private string _NDKDY;
        /// <summary>
        /// Text typed by the user. Both confirm and reject refuse to go on while it is null or
        /// empty, and it is passed to both popups and to the confirmation request.
        /// </summary>
        public string NDKDY { get => _NDKDY; set => SetProperty(ref _NDKDY, value, "NDKDY"); }

        private bool _isweb;
        /// <summary>
        /// Public property despite the leading underscore; it is set from the IsWeb navigation
        /// value and sent in XacNhanParam.IsWeb.
        /// </summary>
        public bool _IsWeb { get => _isweb; set => SetProperty(ref _isweb, value, "_IsWeb"); }

        /// <summary>
        /// Record under review, rebuilt on each data navigation. The file-viewing commands read its
        /// two attachment lists and AcceptCommand reads its NoiDungDangKy.
        /// </summary>
        private SuaChuaResult _SuaChuaThamDinh_Results;
        public SuaChuaResult SuaChuaThamDinh_Results { get => _SuaChuaThamDinh_Results; set => SetProperty(ref _SuaChuaThamDinh_Results, value, "SuaChuaThamDinh_Results"); }


        /// <summary>
        /// Items to rate. Each starts with isCheck null, the checkbox commands set it to true or
        /// false, and AcceptCommand needs every item to be non-null.
        /// </summary>
        private ObservableCollection<DVC_FieldHangMuc> _dmHangMuc;
        public ObservableCollection<DVC_FieldHangMuc> DMHangMuc { get => _dmHangMuc; set => SetProperty(ref _dmHangMuc, value, "DMHangMuc"); }

        /// <summary>
        /// Media captured on this screen, in display order. Entries whose UrlIMG is empty have no
        /// uploaded URL yet and are left out of the attachment lists.
        /// </summary>
        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        public ObservableCollection<CameraQLXDModel> DanhSachMedia { get => _danhSachMedia; set => SetProperty(ref _danhSachMedia, value, "DanhSachMedia"); }

        /// <summary>
        /// True from the start of any upload until no entry in DanhSachMedia has IsUpload set.
        /// Confirm and reject both stop with a warning while it is true.
        /// </summary>
        private bool isLoadFile;

        /// <summary>
        /// Snapshot copy of DanhSachMedia that uploadImageView replaces after every change;
        /// UnAcceptCommand checks its count.
        /// </summary>
        private List<CameraQLXDModel> _lstImageView;
        public List<CameraQLXDModel> lstImageView { get => _lstImageView; set => SetProperty(ref _lstImageView, value, "lstImageView"); }


        private ObservableCollection<DanhMucSelectedModel> _DanhMucLyDo_Results;
        public ObservableCollection<DanhMucSelectedModel> DanhMucLyDo_Results { get => _DanhMucLyDo_Results; set => SetProperty(ref _DanhMucLyDo_Results, value, "DanhMucLyDo_Results"); }

        /// <summary>
        /// Shared filter for the reason lookup; every path that uses it sets PhanLoai to THAMDINH
        /// first.
        /// </summary>
        DanhMucLyDoParam dmparam = new DanhMucLyDoParam();
        /// <summary>
        /// Replaces the collection before the query, so on a logged exception or an empty result
        /// the list stays empty. Each returned reason is copied with IsSelected reset to false.
        /// Because the method is async void, callers cannot await it, and the list may fill after
        /// OnNavigationAsync has returned.
        /// </summary>
        public async void GetDMThamDinh()
        {
            dmparam.PhanLoai = PhanLoaiLyDo.THAMDINH;
            DanhMucLyDo_Results = new ObservableCollection<DanhMucSelectedModel>();
            List<DanhMucLyDoResult> dmThamDinh = null;
           
            try
            {
                dmThamDinh = await danhMucDb.GET_DM_LYDO(dmparam);
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ThamDinhViewModel", "GetDMThamDinh");
            }
            if (dmThamDinh?.Count>0)
            {
                foreach (var dm in dmThamDinh)
                {
                    DanhMucLyDo_Results.Add(new DanhMucSelectedModel
                    {
                        ID = dm.ID,
                        IsDongY = dm.IsDongY,
                        IsSelected = false,
                        PhanLoai = dm.PhanLoai,
                        TenLyDo = dm.TenLyDo
                    });
                }
            }
        }

        /// <summary>
        /// Replaces DMHangMuc with the items stored for record ID, sending isWeb as 1 or 0; a null
        /// result leaves an empty collection. isCheck starts null, and AcceptCommand treats null as
        /// not yet rated.
        /// </summary>
        private async Task InitDataDMHangMucAsync(int ID, bool isWeb)
        {
            DMHangMuc = new ObservableCollection<DVC_FieldHangMuc>();
            List<HangMucModel> hangMucModels = await dangKySuaChuaDb.App_QLXD_HANGMUCSUACHUA_GetBySuaChua(ID, isWeb == true ? 1 : 0);
            if (hangMucModels != null)
            {
                foreach (HangMucModel hm in hangMucModels)
                {
                    DMHangMuc.Add(new DVC_FieldHangMuc
                    {
                        HangMucSuaChuaID = hm.HangMucSuaChuaID,
                        HangMucID = hm.HangMucID,
                        GhiChu = hm.GhiChu,
                        CreatedDate = hm.CreatedDate,
                        TenHangMuc = hm.TenHangMuc,
                        isCheck = null,
                    });
                }
            }
        }



        /// <summary>
        /// Schedules the file viewer for one URL on the main thread. Only the navigation is queued,
        /// so IsBusy is cleared right away, not after the viewer opens. The file popups receive
        /// this command and open files through it.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async url =>
        {
            if (IsBusy) { return; }
            IsBusy = true;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await OnNavigationFileViewerAlfresco(url);
            });
            IsBusy = false;
        });

        /// <summary>
        /// Shows the first attachment list in a popup. The popup type comes from the first entry's
        /// LoaiTep, parsed through its string form, so a non-numeric LoaiTep throws. Nothing
        /// happens when the record is missing or the list is null or empty.
        /// </summary>
        public Command XemTapTin => new Command<object>(async (item) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;

            if (SuaChuaThamDinh_Results != null && SuaChuaThamDinh_Results.lstTepDinhKem != null && SuaChuaThamDinh_Results.lstTepDinhKem.Count > 0)
            {
                var type = int.Parse(SuaChuaThamDinh_Results.lstTepDinhKem[0].LoaiTep.ToString());
                await PopupNavigation.Instance.PushAsync(new PopupShowFileView(XemTapTinAlfrescoCommand, SuaChuaThamDinh_Results.lstTepDinhKem,type), true);
            }
            IsBusy = false;
        });


        /// <summary>
        /// Same as XemTapTin, but for lstTepDinhKem2.
        /// </summary>
        public Command XemTapTin2 => new Command<object>(async (item) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;

            if (SuaChuaThamDinh_Results != null && SuaChuaThamDinh_Results.lstTepDinhKem2 != null && SuaChuaThamDinh_Results.lstTepDinhKem2.Count > 0)
            {
                var type = int.Parse(SuaChuaThamDinh_Results.lstTepDinhKem2[0].LoaiTep.ToString());
                await PopupNavigation.Instance.PushAsync(new PopupShowFileView(XemTapTinAlfrescoCommand, SuaChuaThamDinh_Results.lstTepDinhKem2, type), true);
            }
            IsBusy = false;
        });

        // ĐỒNG Ý
        public Command AcceptCommand => new Command<object>(async (item) =>
        {
            // Confirm path. Checks run in this order: every item rated, the argument is a
            // SuaChuaResult and ChuDauTu is non-null (otherwise nothing happens and no message
            // shows), no upload running, and NDKDY filled. Only then is the confirmation posted.
            // The finally block clears IsBusy, so the early returns below need no reset of their
            // own.
            try
            {
                if (IsBusy) { return; }
                IsBusy = true;

                dmparam.PhanLoai = PhanLoaiLyDo.THAMDINH;           
                ObservableCollection<DanhMucSelectedModel> dmNew = new ObservableCollection<DanhMucSelectedModel>();
                foreach (var m in DanhMucLyDo_Results)
                {
                    if (m.IsDongY == true)
                    {
                        dmNew.Add(new DanhMucSelectedModel
                        {
                            ID = m.ID,
                            IsDongY = m.IsDongY,
                            IsSelected = false,
                            PhanLoai = m.PhanLoai,
                            TenLyDo = m.TenLyDo
                        });
                    }
                }
                #region Thêm Tập Tin
                // Only media with a URL are sent. FileType keeps the dot: for TenFile
                // "PhanAnhVPXD_x.jpg", LastIndexOf finds the dot and Substring gives ".jpg". Names
                // built by UploadFile always contain a dot. Size is narrowed from long to int.
                List<TepDinhKemResult> data_tepdinhkem = new List<TepDinhKemResult>();
                foreach (CameraQLXDModel file in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(file.UrlIMG))
                    {
                        data_tepdinhkem.Add(new TepDinhKemResult
                        {
                            TableID = 0,
                            TableName = "KiemTra",
                            FileName = file.TenFile,
                            FileType = file.TenFile.Substring(file.TenFile.LastIndexOf("."))?.ToLower(), //Sau dấu .
                            FileURL = file.UrlIMG,
                            Size = (int)file.SizeFile,
                            NguoiTao = configData.GetUserID()
                        });
                    }
                }
                #endregion

                List<ParamHangMucUpd> lstmodelParamHMU;

                #region Thêm Hạng mục
                // The first item with isCheck null sets the list to null and stops, so a partial
                // list is never sent. For example, items rated true, null and false stop at the
                // second item and show the warning. An empty DMHangMuc gives an empty list and
                // passes.
                lstmodelParamHMU = new List<ParamHangMucUpd> { };
                foreach (var x in DMHangMuc)
                {
                    if (x.isCheck != null)
                    {
                        lstmodelParamHMU.Add(new ParamHangMucUpd
                        {
                            HangMucSuaChuaID = x.HangMucSuaChuaID,
                            NoiDungThamDinh = x.NoiDungHangMuc,
                            ThamDinh = x.isCheck.Value
                        });
                    }
                    else
                    {
                        lstmodelParamHMU = null;
                        break;
                    }
                }
                #endregion

                if (lstmodelParamHMU == null)
                {
                    configUserDialog.Toast("Vui lòng đánh giá tất cả các hạng mục.", 2000, 1, StyleMessageToast.WARNING);
                    return;
                }

                SuaChuaResult m1 = item as SuaChuaResult;
                
                if (m1 != null && ChuDauTu != null)
                {
                    m1.ChuDauTu = ChuDauTu;
                    if (isLoadFile == true)
                    {
                        configUserDialog.Toast("Tập tin đang được tải lên vui lòng đơi trong giây lát.", 2000, 1, StyleMessageToast.WARNING);
                        return;
                    }
                    if(!string.IsNullOrEmpty(NDKDY))
                    {
                        SuaChuaResult item2 = item as SuaChuaResult;
                        if (item2 != null)
                        {

                            // Both the attachments and the ratings go as JSON strings. ID is taken
                            // from item2.ID through its string form, the status fields are fixed
                            // to TLD, LanhDaoDuyet is false, and the user and unit fields come
                            // from configData.
                            XacNhanParam xacNhanParam = new XacNhanParam();
                            xacNhanParam.ID = int.Parse(item2.ID.ToString());
                            xacNhanParam.ListFile = JsonConvert.SerializeObject(data_tepdinhkem);
                            xacNhanParam.NoiDungSuaChua = this.SuaChuaThamDinh_Results?.NoiDungDangKy;
                            xacNhanParam.NoiDungKhongDongY = NDKDY;
                            xacNhanParam.MaTinhTrang = "TLD";
                            xacNhanParam.EMaTinhTrang = TinhTrangEnum.TLD;
                            xacNhanParam.UserID = configData.GetUserID();
                            xacNhanParam.DonViID = configData.GetDonViID();
                            xacNhanParam.MaLienThong = configData.GetMaLienThong();
                            xacNhanParam.TenCanBo = configData.GetFullName();
                            xacNhanParam.TenChucVu = configData.GetTenChucVu();
                            xacNhanParam.UserNames = configData.GetUserName();
                            xacNhanParam.PhongBanID = configData.GetPhongBanID();
                            xacNhanParam.LanhDaoDuyet = false;
                            xacNhanParam.IsWeb = _IsWeb;
                            xacNhanParam.HangMucjson = JsonConvert.SerializeObject(lstmodelParamHMU);

                            // Only a result greater than zero counts as success and opens
                            // PopupAcceptView with the agree reasons. Zero or a negative value
                            // shows the error toast and leaves the page as it is.
                            if (await confirmServiceAPI.XacNhanCongTrinh(xacNhanParam) > 0)
                            {
                                await PopupNavigation.Instance.PushAsync(new PopupAcceptView(NavigationService, m1, dmNew, NDKDY, data_tepdinhkem, confirmServiceAPI, configData), true);
                            }
                            else
                            {
                                configUserDialog.Toast("Hệ thống lỗi vui lòng thử lại sau.", 2000, 1, StyleMessageToast.WARNING);
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(NDKDY))
                        configUserDialog.Toast("Vui lòng nhập nội dung thẩm định.", 2000, 1, StyleMessageToast.WARNING);
                   
                }
            }
            catch (Exception)
            {
                // Any exception, whether from parsing, serializing or the service call, goes to
                // Debugger.Break and is not otherwise reported.
                System.Diagnostics.Debugger.Break();
            }
            finally
            {
                IsBusy = false;
            }
        });

        // KHÔNG ĐỒNG Ý
        public Command UnAcceptCommand => new Command<object>(async (item) =>
        {
            // Reject path. It collects the reasons with IsDongY false and the uploaded
            // attachments, and it makes no API call itself. The first matching branch below
            // decides the outcome: an upload in progress, then NDKDY filled with at least one
            // media entry (opens PopupUnAcceptView), then no media, then empty NDKDY. For example,
            // an empty NDKDY with two files reaches the last warning.
            if (IsBusy) { return; }
            IsBusy = true;
            dmparam.PhanLoai =PhanLoaiLyDo.THAMDINH;
            
            ObservableCollection<DanhMucSelectedModel> dmlydokhongdong = new ObservableCollection<DanhMucSelectedModel>();
            foreach (var m in DanhMucLyDo_Results)
            {
                if (m.IsDongY == false)
                {
                    dmlydokhongdong.Add(new DanhMucSelectedModel
                    {
                        ID = m.ID,
                        IsDongY = m.IsDongY,
                        IsSelected = false,
                        PhanLoai = m.PhanLoai,
                        TenLyDo = m.TenLyDo
                    });
                }
            }

            List<TepDinhKemResult> data_tepdinhkem = new List<TepDinhKemResult>();
            foreach (CameraQLXDModel file in DanhSachMedia)
            {
                if (!string.IsNullOrEmpty(file.UrlIMG))
                {
                    data_tepdinhkem.Add(new TepDinhKemResult
                    {
                        TableID = 0,
                        TableName = "KiemTra",
                        FileName = file.TenFile,
                        FileType = file.TenFile.Substring(file.TenFile.LastIndexOf("."))?.ToLower(), //Sau dấu .
                        FileURL = file.UrlIMG,
                        Size = (int)file.SizeFile,
                        NguoiTao = configData.GetUserID()
                    });
                }
            }
            // Always true here and passed to the popup unchanged.
            var dongy = true;

            if (isLoadFile == true)
            {
                configUserDialog.Toast("Tập tin đang được tải lên vui lòng đơi trong giây lát.", 2000, 1, StyleMessageToast.WARNING);
            }
            else if(!string.IsNullOrEmpty(NDKDY) && lstImageView.Count > 0)
            { 
                await PopupNavigation.Instance.PushAsync(new PopupUnAcceptView(NavigationService, item, dmlydokhongdong, NDKDY, data_tepdinhkem, confirmServiceAPI, configData, dongy), true);
            }
            else if(DanhSachMedia.Count <= 0)
            {
                configUserDialog.Toast("Vui lòng chọn tệp đính kèm.", 2000, 1, StyleMessageToast.WARNING);
            }
            else if (string.IsNullOrEmpty(NDKDY))
                configUserDialog.Toast("Vui lòng nhập nội dung thẩm định.", 2000, 1, StyleMessageToast.WARNING);

            IsBusy = false;
        });

        public Command CallKhongViPham => new Command<object>((obj) =>
        {

        });

        /// <summary>
        /// Opens an entry only when the text after its last dot is exactly jpg, png or mp4; the
        /// check is case-sensitive, so "JPG" is ignored. An exception such as a null argument or a
        /// null TenFile is caught and dropped, so IsBusy is still reset.
        /// </summary>
        public Command XemImageViewCommnand => new Command<CameraQLXDModel>(async (obj) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                var TenFile = obj.TenFile.Split('.').Last();
                if (TenFile == "jpg" || TenFile == "png" || TenFile == "mp4")
                {
                    await OnNavigationFileViewerAlfresco(obj.UrlIMG);
                }
            }
            catch (Exception ex)
            {
            }
            IsBusy = false;
        });


        #region CHECKTHAMDINH 
        /// <summary>
        /// The two checkbox commands set an item's isCheck to false or true. A rated item can
        /// switch between the two, but no command returns it to null.
        /// </summary>
        public Command CheckBoxHangMucFalseCommand => new Command<DVC_FieldHangMuc>((value) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            value.isCheck = false;
            
            IsBusy = false;
        });

        public Command CheckBoxHangMucTrueCommand => new Command<DVC_FieldHangMuc>((value) =>
        {
            if (IsBusy) { return; }
            IsBusy = true;
            value.isCheck = true;
      
            IsBusy = false;
        });
        #endregion

        #region CHONTAPTIN
        /// <summary>
        /// Starts photo or video capture to match the chosen option; Cancel or any other answer
        /// does nothing. The helpers are async void, so IsBusy is cleared while the camera may
        /// still be open, and the upload then runs on its own.
        /// </summary>
        public ICommand ChonTapTinCommand => new Command(async () =>
        {
            if (IsBusy) { return; }
            IsBusy = true;

            string[] buttonOptions = new string[] { "Chụp hình", "Quay phim" };
            var actionSheet = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null, buttonOptions);
            switch (actionSheet)
            {
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Quay phim":
                    TakeVideo();
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Captures a photo and uploads it from its path. index and isUpldate let a capture replace
        /// the entry at that position, but this screen calls it with the defaults, so each new file
        /// goes to the front of the list.
        /// </summary>
        private async void TakePhoto(int index = 0, bool isUpldate = false)
        {
            var image = await configMedia.TakePhoto();
            if (image != null && !string.IsNullOrEmpty(image.Path))
            {
                UploadFile(image.Path, image.GetStream().Length,null,index,isUpldate);
            }
        }

        /// <summary>
        /// Same as TakePhoto for video, except that only a null result is rejected, not an empty
        /// path.
        /// </summary>
        private async void TakeVideo(int index = 0, bool isUpldate = false)
        {
            var image = await configMedia.TakeVideo();
            if (image != null)
            {
                UploadFile(image.Path, image.GetStream().Length,null, index,isUpldate);
            }
        }
        /// <summary>
        /// Inserts the entry before uploading so it shows at once with IsUpload true, then posts
        /// the file under a new name. The name is the fixed prefix, an underscore, the local time
        /// to the millisecond and the source extension. For example, a path ending "clip.mp4"
        /// becomes "PhanAnhVPXD_" plus 17 digits plus ".mp4". Bytes are posted when given,
        /// otherwise the file at pathFile, with donViID as an extra field.
        /// </summary>
        private async void UploadFile(string pathFile, long sizeFile, byte[] byteFile = null, int index = 0,bool isUpdate=false)
        {
            CameraQLXDModel camera = new CameraQLXDModel();
            try
            {
                isLoadFile = true;
                var preFixFile = "PhanAnhVPXD";
                var prefixType = pathFile.Split('.').Last();
                var TenFileNew = preFixFile + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + prefixType;
                camera.TenFile = TenFileNew;
                camera.SizeFile = sizeFile;
                camera.IsUpload = true;
                camera.PathFile = pathFile;
                camera.IMGShow = pathFile;

                // With isUpdate, the old entry at index is removed first so the insert below takes
                // its place; an index out of range throws and ends in the catch.
                if(isUpdate == true)
                {
                    XoaMedia(DanhSachMedia[index]);
                }    

                if (DanhSachMedia == null)
                {
                    DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
                }
                DanhSachMedia.Insert(index, camera);
                uploadImageView();

                IDictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("donViID", configData.GetDonViID().ToString());
                string _url = "https://qlxd.example/app/Service_QLXD/api/UploadFileAlfrescoFTP";
                string kq;
                if (byteFile != null)
                {
                    kq = await configHttpService.PostUploadFileAsync(_url, TenFileNew, byteFile, dic);
                }
                else
                {
                    kq = await configHttpService.PostUploadFileAsync(_url, TenFileNew, pathFile, dic);
                }

                // A non-empty reply is stored as the entry's URL. isLoadFile is recomputed from
                // all entries because other uploads may still be running. For example, with two
                // uploads started, the first to finish leaves it true.
                if (!string.IsNullOrEmpty(kq))
                {
                    camera.UrlIMG = kq;
                    camera.IsUpload = false;
                    isLoadFile = DanhSachMedia.Any(m => m.IsUpload);
                    uploadImageView();
                }
                else
                {
                    // An empty reply counts as a failure: the entry is removed, so it can never be
                    // sent as an attachment.
                    camera.IsUpload = false;
                    isLoadFile = DanhSachMedia.Any(m => m.IsUpload);
                    uploadImageView();
                    XoaMedia(camera);
                    configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                // Any exception gets the same cleanup as a failed reply: the entry is dropped,
                // isLoadFile is recomputed and a failure toast is shown.
                WriteLogApp.ExceptionLog(ex,"ThamDinhViewModel","UploadFile");
                Console.WriteLine(ex);
                camera.IsUpload = false;
                XoaMedia(camera);
                isLoadFile = DanhSachMedia.Any(m => m.IsUpload);
                configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
            }
        }

        /// <summary>
        /// Removes an entry and refreshes the snapshot; an entry that is not in the list leaves the
        /// collection unchanged.
        /// </summary>
        private void XoaMedia(CameraQLXDModel item)
        {
            DanhSachMedia.Remove(item);
            uploadImageView();
        }

        /// <summary>
        /// Copies DanhSachMedia into a new list, so the property gets a new reference on each
        /// change rather than a mutated one.
        /// </summary>
        private void uploadImageView()
        {
            lstImageView = new List<CameraQLXDModel>(DanhSachMedia);
        }
        #endregion

        /// <summary>
        /// Stores the services and creates empty media collections, so the commands can iterate
        /// them before any navigation.
        /// </summary>
        public ThamDinhViewModel(INavigationService navigationService
            , IConfigData configData
            , IConfigUserDialog configUserDialog
            , IDangKySuaChuaDb dangKySuaChuaDb
            , IConfigFileManager configFileManager
            , IConfigPermission configPermission
            , IConfigMedia configMedia
            , IConfigHttpService configHttpService
            , IXacNhanCongTrinhServiceAPI confirmServiceAPI
            , IDanhMucDb danhMucDb) : base(navigationService)
        {
            this.configData = configData;
            this.configUserDialog = configUserDialog;
            this.dangKySuaChuaDb = dangKySuaChuaDb;
            this.configPermission = configPermission;
            this.configFileManager = configFileManager;
            this.configMedia = configMedia;
            this.configHttpService = configHttpService;
            this.confirmServiceAPI = confirmServiceAPI;
            this.danhMucDb = danhMucDb;

            lstImageView = new List<CameraQLXDModel>();
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
        }

        /// <summary>
        /// Fills the page only when the IsData key is present. The ID is parsed once with int.Parse
        /// for the property and again with long.Parse for the record, so a missing or non-numeric
        /// ID throws. IsWeb is parsed only when its value is non-null.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            base.OnNavigationAsync(parameters, navigationType);
            if (parameters.ContainsKey(IsDataParam))
            {
                SuaChuaThamDinh_Results = new SuaChuaResult();
                ID = int.Parse(parameters[IDParam]?.ToString());
                SoGiayPhep = parameters[SoGiayPhepParam] as string;
                ChuDauTu = parameters[ChuDauTuParam] as string;
                DiaChi = parameters[DiaChiParam] as string;
                SoTo = parameters[SoToParam] as string;
                SoThua = parameters[SoThuaParam] as string;
                NDDK = parameters[NoiDungDangKyParam] as string;
                TepDinhKem = parameters[TepDinhKemParam] as string;
                if (parameters[IsWebParam] != null)
                {
                    _IsWeb = bool.Parse(parameters[IsWebParam].ToString());
                    SuaChuaThamDinh_Results.IsWeb = _IsWeb;
                }
                // Once either flag key is present both are parsed, so the two keys are expected
                // together.
                if (parameters.ContainsKey(isPLParam) || parameters.ContainsKey(isHTParam))
                {
                    IsTepDinhKemPL = bool.Parse(parameters[isPLParam]?.ToString());
                    IsTepDinhKemHT = bool.Parse(parameters[isHTParam]?.ToString());
                }
                // Each date is set only for a present, non-null, non-empty value; otherwise the
                // property keeps its previous value.
                if (parameters.ContainsKey(NgayKhoiCongParam) && parameters[NgayKhoiCongParam] != null && parameters[NgayKhoiCongParam].ToString() != "")
                {
                    NgayKhoiCong = DateTime.Parse(parameters[NgayKhoiCongParam]?.ToString());
                }
                if (parameters.ContainsKey(NgayHoanThanhParam) && parameters[NgayHoanThanhParam] != null && parameters[NgayHoanThanhParam].ToString() != "")
                {
                    NgayHoanThanh = DateTime.Parse(parameters[NgayHoanThanhParam]?.ToString());
                }

                SuaChuaThamDinh_Results.ID = long.Parse(parameters[IDParam]?.ToString());
                SuaChuaThamDinh_Results.NoiDungDangKy = NDDK;
                SuaChuaThamDinh_Results.SoTo = SoTo;
                SuaChuaThamDinh_Results.SoThua = SoThua;
                SuaChuaThamDinh_Results.DiaChi = DiaChi;
                SuaChuaThamDinh_Results.TepDinhKem = parameters[TepDinhKemParam]?.ToString();
                TitleTep1 = parameters[FirtTitleParam]?.ToString();
                TitleTep2 = parameters[SecondTitleParam]?.ToString();
                // The items are loaded and awaited before the attachment lists are set. The lists
                // are copied into new List instances, so later changes to the caller's lists do
                // not reach the record.
                await InitDataDMHangMucAsync(int.Parse(SuaChuaThamDinh_Results.ID.ToString()), SuaChuaThamDinh_Results.IsWeb);

                var tepdinhkem = parameters[TepDinhKemlstParam] as List<TepDinhKemResult>;
                if (tepdinhkem != null)
                {
                    SuaChuaThamDinh_Results.lstTepDinhKem = new List<TepDinhKemResult>(tepdinhkem);
                }

                var tepdinhkem2 = parameters[TepDinhKemlst_2Param] as List<TepDinhKemResult>;
                if (tepdinhkem2 != null)
                {
                    SuaChuaThamDinh_Results.lstTepDinhKem2 = new List<TepDinhKemResult>(tepdinhkem2);
                }

                SuaChuaThamDinh_Results.IsTepDinhKemPL = IsTepDinhKemPL;
                SuaChuaThamDinh_Results.IsTepDinhKemHT = IsTepDinhKemHT;
                // A value under modelParam replaces the whole record built above, including the
                // attachment lists and flags just set. Because it is cast with as, a value of
                // another type leaves SuaChuaThamDinh_Results null.
                if (parameters.ContainsKey(modelParam))
                {
                    SuaChuaThamDinh_Results = parameters[modelParam] as SuaChuaResult;
                }
                // The reason list is requested last and not awaited.
                GetDMThamDinh();
               
            }
        }
    }
}

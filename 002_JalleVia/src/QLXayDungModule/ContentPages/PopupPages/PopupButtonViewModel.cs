/*
 * Backs a popup where a user reviews one SuaChuaResult record, picks a date range, attaches photos
 * or videos and sends a rejection or supplement request. The constructor takes the record, a list
 * of DanhMucSelectedModel items, initial text, existing attachments, the sending service and a
 * ThamDinhSC flag that selects between two outcome flows. Captured media go through UploadFile,
 * which shows a placeholder in DanhSachMedia2 while the upload runs and keeps it only if the
 * server returns a URL. UnAcceptComand then turns the uploaded entries into TepDinhKemResult rows,
 * serializes them into a XacNhanParam and, on a positive reply, closes the popup and either
 * navigates back with an isReload parameter or runs the command handed in by the caller.
 */
#region
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using NugetNavigation;
using QLXayDungModule.ConfigSettings;
using QLXayDungModule.Models;
using Rg.Plugins.Popup.Services;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;

using QLXayDungModule.Utils;
using Plugin.Media.Abstractions;
#endregion
namespace QLXayDungModule.ContentPages.PopupPages
{
    /// <summary>
    /// Its state is filled once by the constructor. Each command property from ChonLoai through
    /// ChonTapTinCommand builds a new Command on every read, so a binding keeps whichever instance
    /// it read first.
    /// </summary>
    public class PopupButtonViewModel : MainViewModelBase
    {
        #region -- Private helpers --
        /// <summary>
        /// Supplies the user ID, unit ID, full name and position title copied into the request, and
        /// the unit ID sent as an upload header.
        /// </summary>
        readonly IConfigData configData;
        /// <summary>
        /// This field and the next two are not injected: the constructor creates a separate
        /// ConfigSetting instance for each of them.
        /// </summary>
        readonly IConfigUserDialog configUserDialog;
        private readonly IConfigMedia configMedia;
        private readonly IConfigHttpService configHttpService;
        private readonly INavigationService navigation;
        /// <summary>
        /// Sends the XacNhanParam built in UnAcceptComand. An int reply of zero or less counts as
        /// failure.
        /// </summary>
        private readonly IXacNhanCongTrinhServiceAPI confirmServiceAPI;
        /// <summary>
        /// These strings are passed to SetProperty as the property name for the matching property,
        /// so a listener sees, for example, "TuNgay" when TuNgay changes.
        /// </summary>
        public const string TuNgayParam = "TuNgay";
        public const string DenNgayParam = "DenNgay";
        public const string SoToParam = "SoTo";
        public const string SoThuaParam = "SoThua";
        public const string DMParamLoai = "DanhMucSelectedLoai";
        public const string DMLoaiCongTrinhParam = "DMLoaiCongTrinh";
        public const string DMLoaiCongTrinhSelectedParam = "DMLoaiCongTrinhSelected";
        public const string DMParamLoaiList = "DanhMucSelectedLoaiList";
        public const string DMParamPX = "DanhMucSelectedPhuongXa";
        public const string DMParamPXList = "DanhMucSelectedPhuongXaList";
        public const string DMParamA = "DanhMucSelectedAp";
        public const string DMParamD = "DanhMucSelectedDuong";
        public const string IsDisabledDMPhuongParam = "IsDisabledDMPhuong";
        public const string IsDisabledDMApParam = "IsDisabledDMAp";
        public const string isShowVangChuParam = "isShowVangChu";
        public const string isLoaiCongTrinhParam = "isLoaiCongTrinh";
        public const string isCheckVangChuParam = "isCheckVangChu";
        private ObservableCollection<DanhMucSelectedModel> _DanhMucLyDo_Results;
        private DanhMucSelectedModel _DanhMucAccept_Results;
        private bool _isDisabledDMPhuong;
        private bool _isDisabledDMAp;
        private bool _isCheckVangChu = false;
        private bool _isShowVangChu = false;
        private bool _isLoaiCongTrinh = false;

        /// <summary>
        /// When true, accepting runs thamdinhCommand and a successful send navigates back with
        /// isReload. When false, the roles are swapped: accepting navigates back and a successful
        /// send runs thamdinhCommand. It also decides the status code sent.
        /// </summary>
        public bool ThamDinhSC = false;
        private CultureInfo _culture = CultureInfo.InvariantCulture;
        public CultureInfo Culture
        {
            get { return _culture; }
            set { SetProperty(ref _culture, value); }
        }

        public ObservableCollection<DanhMucSelectedModel> DanhMucLyDo_Results
        {
            get => _DanhMucLyDo_Results;
            set => SetProperty(ref _DanhMucLyDo_Results, value);
        }

        public DanhMucSelectedModel DanhMucAccept_Results
        {
            get => _DanhMucAccept_Results;
            set => SetProperty(ref _DanhMucAccept_Results, value);
        }
        public bool IsDisabledDMPhuong
        {
            get => _isDisabledDMPhuong;
            set { SetProperty(ref _isDisabledDMPhuong, value,IsDisabledDMPhuongParam); }
        }
        public bool IsDisabledDMAp 
        {
            get => _isDisabledDMAp;
            set { SetProperty(ref _isDisabledDMAp, value, IsDisabledDMApParam); }
        }

        public bool isCheckVangChu
        {
            get => _isCheckVangChu;set { SetProperty(ref _isCheckVangChu, value, isCheckVangChuParam); }
        }
        public bool isShowVangChu
        {
            get => _isShowVangChu;
            set { SetProperty(ref _isShowVangChu, value, isShowVangChuParam); }
        }

        public bool isLoaiCongTrinh
        {
            get => _isLoaiCongTrinh;
            set { SetProperty(ref _isLoaiCongTrinh, value, isLoaiCongTrinhParam); }
        }


        private string _DKSuaChuaName_Results;
        private string _Noti;
        private string _NDKDY;
        private SuaChuaResult _DKSuaChua_Results;
        public string DKSuaChuaName_Results
        {
            get => _DKSuaChuaName_Results;
            set => SetProperty(ref _DKSuaChuaName_Results, value);
        }
        public string Noti
        {
            get => _Noti;
            set => SetProperty(ref _Noti, value);
        }

        
        public string NDKDY
        {
            get => _NDKDY;
            set => SetProperty(ref _NDKDY, value);
        }
        public SuaChuaResult DKSuaChua_Results
        {
            get => _DKSuaChua_Results;
            set => SetProperty(ref _DKSuaChua_Results, value);
        }

        /// <summary>
        /// Normally written through SelectedDay rather than bound directly, so that the
        /// start-before-end rule is kept.
        /// </summary>
        public DateTime? TuNgay
        {
            get => tungay;
            set => SetProperty(ref tungay, value, TuNgayParam);
        }

        public DateTime? DenNgay
        {
            get => denngay;
            set => SetProperty(ref denngay, value, DenNgayParam);
        }
        private DateTime? tungay;
        private DateTime? denngay;
        private DateTime? _selectedday;
        /// <summary>
        /// Routes one picked date to either TuNgay or DenNgay, depending on PhanLoai.
        /// </summary>
        public DateTime? SelectedDay
        {
            get => _selectedday;
            set
            {
                // With PhanLoai 1 the pick is the start date. If it moves past the end date, the
                // end date is pulled along: TuNgay 10 with DenNgay 5 makes DenNgay 10. If DenNgay
                // is null the lifted comparison is false and DenNgay stays null.
                if (PhanLoai == 1)
                {
                    TuNgay = value;
                    if (TuNgay > DenNgay)
                    {
                        DenNgay = TuNgay;
                    }
                }
                else
                {
                    // Otherwise the pick is the end date and must not precede TuNgay. Picking 3
                    // when TuNgay is 5 shows a warning and keeps the old DenNgay. If TuNgay is
                    // null the comparison is false and the value is accepted.
                    if (value < TuNgay)
                    {
                        configUserDialog.Toast("Ngày được chọn không hợp lệ", 2000, 1, StyleMessageToast.WARNING);
                    }
                    else
                    {
                        DenNgay = value;
                    }
                }
                
                
                // Stored even when the warning rejected it as an end date, so SelectedDay can
                // differ from DenNgay.
                SetProperty(ref _selectedday, value);
            }
        }

        public void mes()
        {
            
        }
        
        /// <summary>
        /// Set by ChonLoai. Only the value 1 has a meaning in SelectedDay; any other value makes
        /// the next pick an end date.
        /// </summary>
        public int PhanLoai
        {
            get => _PhanLoai;
            set => SetProperty(ref _PhanLoai, value);
        }
        private int _PhanLoai;
        public int PhuongXaID
        {
            get => _PhuongXaID;
            set => SetProperty(ref _PhuongXaID, value);
        }
        private int _PhuongXaID;
        public string PhuongXaName
        {
            get => _PhuongXaName;
            set => SetProperty(ref _PhuongXaName, value);
        }
        private string _PhuongXaName;
        public int ApID
        {
            get => _ApID;
            set => SetProperty(ref _ApID, value);
        }
        private int _ApID;
        public string ApName
        {
            get => _ApName;
            set => SetProperty(ref _ApName, value);
        }
        private string _ApName;
        public int DuongID
        {
            get => _DuongID;
            set => SetProperty(ref _DuongID, value);
        }
        private int _DuongID;
        public string DuongName
        {
            get => _DuongName;
            set => SetProperty(ref _DuongName, value);
        }
        private string _DuongName;
        public string Loai
        {
            get => _loai;
            set => SetProperty(ref _loai, value);
        }
        private string _loai = "1";
        private string _SoTo;
        private string _SoThua;
        private readonly IDanhMucDb danhmucserviceAPI;
        private int _apid;
        private int _duongid;
        /// <summary>
        /// Attachments passed in by the caller. When FileP is given, this is that same list object,
        /// not a copy.
        /// </summary>
        public List<TepDinhKemResult> DanhSachMedia
        {
            get => _danhSachMedia;
            set => SetProperty(ref _danhSachMedia, value);
        }
        private List<TepDinhKemResult> _danhSachMedia;
        public string SoTo
        {
            get => _SoTo;
            set => SetProperty(ref _SoTo, value, SoToParam);
        }
        public string SoThua
        {
            get => _SoThua;
            set => SetProperty(ref _SoThua, value, SoThuaParam);
        }
        #endregion
        #region -- Public Properties --
        public ICommand mCommand;
        /// <summary>
        /// Supplied through the constructor's command argument and run with a null parameter after
        /// the popup closes in one of the two ThamDinhSC flows.
        /// </summary>
        public ICommand thamdinhCommand;
        public Command ChonLoai
        {
            get
            {
                return new Command<string>
            (
                loai =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // The command parameter must be a decimal integer string, for example "1" to
                    // make the next SelectedDay pick a start date. IsBusy blocks re-entry while it
                    // is set.
                    PhanLoai = int.Parse(loai);
                    IsBusy = false;
                }
              );
            }
        }
        public Command ClosePopupUnAcceptCommand
        {
            get
            {
                return new Command
             (
                 async () =>
                 {
                     await PopupNavigation.Instance.PopAsync();
                 }
               );
            }
        }
        public Command ClosePopupAcceptCommand
        {
            get
            {
                return new Command
             (
                 async () =>
                 {
                     // Pops the popup before navigating, so NavigateBackAsync acts on the page
                     // beneath it. The "isReload" key is passed with an empty value and only its
                     // presence carries meaning.
                     if (!ThamDinhSC)
                     {
                         await PopupNavigation.Instance.PopAsync();
                         NavigationParameters parameters = new NavigationParameters();
                         parameters.Add("isReload", "");
                         await NavigationService.NavigateBackAsync(parameters);
                     }
                     else
                     {
                         await PopupNavigation.Instance.PopAsync();
                         thamdinhCommand?.Execute(null);
                     }
                 }

               );
            }
        }
        public Command CloseFilterComand
        {
            get
            {
                return new Command
           (
              async () =>
              {
                  await PopupNavigation.Instance.PopAsync();
              }
            );
            }
        }
        public Command SelectComand
        {
            get
            {
                return new Command<object>
                      (
                        item =>
                        {
                            // Only an ObservableCollection of DanhMucSelectedModel is taken, and
                            // it is copied into a new collection. Any other argument, including
                            // null, is ignored.
                            if (item is ObservableCollection<DanhMucSelectedModel> menu)
                            {                                
                                DanhMucLyDo_Results = new ObservableCollection<DanhMucSelectedModel>(menu);
                            }
                        }
                     );
            }
        }
        public Command UnAcceptComand
        {
            get
            {
                return new Command
           (
              async () =>
              {
                 

                  DanhMucSelectedModel cauhinhcot = new DanhMucSelectedModel();
                  try
                  {
                      // Nothing is sent when DKSuaChua_Results is null. The constructor sets it to
                      // a non-null value, so this only matters if it is cleared later.
                      if (DKSuaChua_Results != null)
                      {
                          foreach (var item in DanhMucLyDo_Results ?? new ObservableCollection<DanhMucSelectedModel>())
                          {
                              if (item.IsSelected)
                              {
                                  
                              }
                          }
                          XacNhanParam param = new XacNhanParam();
                          // The record ID is converted through its string form. A value that is
                          // not a valid int throws, and the catch below turns that into the
                          // failure toast.
                          param.ID = int.Parse(DKSuaChua_Results.ID.ToString());
                          param.ListFile = JsonConvert.SerializeObject(DanhSachMedia);

                          // NDKDY is required. Empty or null text stops here with a warning,
                          // before any file work or service call.
                          if (string.IsNullOrEmpty(NDKDY))
                          {
                              configUserDialog.Toast("Vui lòng nhập nội dung bổ sung.", 2000, 1, StyleMessageToast.WARNING);
                              return;
                          }

                          // Only media whose upload finished with a server URL are sent.
                          // Placeholders still uploading, or removed after a failure, have no
                          // UrlIMG.
                          var fileDinhKem2 = new List<TepDinhKemResult>();
                          foreach (var file1 in DanhSachMedia2)
                          {
                              if (!string.IsNullOrEmpty(file1.UrlIMG))
                              {
                                  // FileType is the text from the last dot onward, lowercased:
                                  // "a.JPG" gives ".jpg". A name with no dot makes Substring throw
                                  // and ends in the catch. Names from UploadFile always contain a
                                  // dot. The long size must fit in an int, or parsing throws.
                                  fileDinhKem2.Add(new TepDinhKemResult { TableID = 0, TableName = "KiemTra", FileName = file1.TenFile, FileType = file1.TenFile.Substring(file1.TenFile.LastIndexOf("."))?.ToLower(), FileURL = file1.UrlIMG , Size = int.Parse(file1.SizeFile.ToString()), NguoiTao = configData.GetUserID() });
                              }
                          }
                          param.NoiDungSuaChua = DKSuaChua_Results?.NoiDungDangKy;
                          // The flag decides the status: BS together with TinhTrangEnum.BO_SUNG
                          // when false, HUY when true. In the HUY case EMaTinhTrang keeps whatever
                          // XacNhanParam sets by default.
                          if (!ThamDinhSC)
                          {
                              param.MaTinhTrang = "BS";
                              param.EMaTinhTrang = TinhTrangEnum.BO_SUNG;
                          }
                          else
                          {
                              param.MaTinhTrang = "HUY";
                          }
                          
                          // The uploaded-file list built above is what goes into ListFile.
                          param.ListFile = JsonConvert.SerializeObject(fileDinhKem2);
                          param.NoiDungKhongDongY = NDKDY;
                          param.UserID = configData.GetUserID();
                          param.DonViID = configData.GetDonViID();
                          param.TenCanBo = configData.GetFullName();
                          param.TenChucVu = configData.GetTenChucVu();

                          param.UserNameNguoiNop = DKSuaChua_Results.UserNguoiNop;
                          // Navigation below runs only after this call answers a positive value.
                          // Otherwise, or if it throws, the popup stays open with a failure toast.
                          if (await confirmServiceAPI.XacNhanCongTrinh(param) <= 0)
                          {
                              configUserDialog.Toast("Gửi không thành công!", 2000, 2, StyleMessageToast.FAIL);
                              return;
                          }
                          // On success the ThamDinhSC flows are the reverse of
                          // ClosePopupAcceptCommand. True closes the popup and navigates back with
                          // isReload; false closes it and runs the caller's command.
                          if (ThamDinhSC)
                          {
                              await PopupNavigation.Instance.PopAsync();
                              NavigationParameters parameters = new NavigationParameters();
                              parameters.Add("isReload", "");
                              await NavigationService.NavigateBackAsync(parameters);
                          }
                          else
                          {
                              if (!ThamDinhSC)
                              {
                                  await PopupNavigation.Instance.PopAsync();
                                  thamdinhCommand?.Execute(null);
                              }
                          }
                      }
                  }
                  catch (Exception ex)
                  {
                      // Any exception from building the request, parsing, the service call or
                      // navigation lands here. It is logged and shown as the same failure toast
                      // used for a non-positive reply.
                      WriteLogApp.ExceptionLog(ex, "PopupButtonViewModel", "UnAcceptComand");
                      configUserDialog.Toast("Gửi không thành công!", 2000, 2, StyleMessageToast.FAIL);
                  }
                  
              }
            );
            }
        }

        #endregion
        #region -- Constructors 1--
        /// <summary>
        /// suachua is typed as object and is used only when it is a SuaChuaResult; any other value
        /// leaves an empty SuaChuaResult in place. ThamDinh sets ThamDinhSC and command becomes
        /// thamdinhCommand.
        /// </summary>
        public PopupButtonViewModel(INavigationService navigation, object suachua, ObservableCollection<DanhMucSelectedModel> danhmuc,string NoiDung, List<TepDinhKemResult> FileP , IXacNhanCongTrinhServiceAPI confirmServiceAPI, IConfigData configData, bool ThamDinh,ICommand command)
       : base(navigation)
        {
           
            this.configData = configData;

            configUserDialog = new ConfigSetting();
            configMedia = new ConfigSetting();
            configHttpService = new ConfigSetting();
            thamdinhCommand = command;
            this.navigation = navigation;
            this.confirmServiceAPI = confirmServiceAPI;
            // The media collections are created before anything else, so UploadFile and
            // UnAcceptComand can use DanhSachMedia2 without a null check on the normal path.
            var isHave = 0; lstImageView = new List<CameraQLXDModel>(); DanhSachMedia2 = new ObservableCollection<CameraQLXDModel>();
            NDKDY = NoiDung;
            ThamDinhSC = ThamDinh;
            // Defaults keep DKSuaChua_Results and DanhSachMedia non-null even when the caller
            // passes nulls.
            DKSuaChua_Results = new SuaChuaResult();
            DanhSachMedia = new List<TepDinhKemResult>();            
            if(FileP != null)
            {
                DanhSachMedia = FileP;
            }
            if (suachua != null)
            {
                if (suachua is SuaChuaResult s)
                {
                    DKSuaChua_Results = s;
                    DKSuaChuaName_Results = $"{s.ChuDauTu} {s.DiaChi}";
                }
            }
            // The items are copied, so later selection changes do not alter the caller's
            // collection.
            if (danhmuc != null)
            {
                DanhMucLyDo_Results = new ObservableCollection<DanhMucSelectedModel>(danhmuc);
                foreach (var item in DanhMucLyDo_Results)
                {
                    // Any single item with IsDongY sets the approved Noti text and marks isHave.
                    // The loop does not stop, and further matches change nothing.
                    if (item.IsDongY)
                    {
                        Noti = "Đã đồng ý";
                        isHave = 1;
                        if (suachua != null)
                        {
                            if (suachua is SuaChuaResult s)
                            {
                                DKSuaChua_Results = s;
                                DKSuaChuaName_Results = $"{s.ChuDauTu} {s.DiaChi}";
                            }
                        }
                    } 
                }
            }
            // The "not approved" text is used only when no item had IsDongY and suachua is a
            // SuaChuaResult. With a null danhmuc and a non-record suachua, Noti stays null.
            if (isHave==0)
            {
                if (suachua != null)
                {
                    if (suachua is SuaChuaResult s)
                    {
                        Noti = "Không duyệt";
                        DKSuaChua_Results = s;
                        DKSuaChuaName_Results = $"{s.ChuDauTu} {s.DiaChi}";
                    }
                }
            }   

            

        }
        private ObservableCollection<CameraQLXDModel> _danhSachMedia2;
        /// <summary>
        /// Media captured in this popup, each with upload state; new items are inserted at index 0.
        /// </summary>
        public ObservableCollection<CameraQLXDModel> DanhSachMedia2
        {
            get => _danhSachMedia2;
            set => SetProperty(ref _danhSachMedia2, value);
        }

        private bool isLoadFile;
        private List<CameraQLXDModel> _lstImageView;
        /// <summary>
        /// A snapshot of DanhSachMedia2 rebuilt by uploadImageView after each change.
        /// </summary>
        public List<CameraQLXDModel> lstImageView
        {
            get => _lstImageView;
            set => SetProperty(ref _lstImageView, value);
        }
        /// <summary>
        /// Offers photo or video capture. Cancel or any other choice matches no case and does
        /// nothing.
        /// </summary>
        public ICommand ChonTapTinCommand =>
                new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    var result = await configUserDialog.ActionSheet("Chọn chức năng", "Hủy", null,
                        "Chụp hình", "Quay phim");
                    switch (result)
                    {
                        case "Chụp hình":
                           TakePhoto();
                            break;
                        case "Quay phim":
                            // Both choices go through UploadFile with index 0 and no replacement,
                            // so a new capture goes to the front of DanhSachMedia2.
                            TakeVideo(0, false);
                            break;
                    }

                    IsBusy = false;
                });
        #endregion
        /// <summary>
        /// Async void: callers cannot await it, and the upload it starts runs after the caller has
        /// moved on.
        /// </summary>
        async void TakePhoto(int index = 0, bool isUpldate = false)
        {
            var file = await configMedia.TakePhoto();
            if (file != null)
            {
                // A cancelled capture gives a null file, and a file without a path is skipped. The
                // size comes from the stream length.
                if (!String.IsNullOrEmpty(file.Path))
                {
                    UploadFile(file.Path, file.GetStream().Length, null, index, isUpldate);
                }
            }
        }
        /// <summary>
        /// Unlike TakePhoto it does not check for an empty path before uploading.
        /// </summary>
        async void TakeVideo(int index = 0, bool isUpldate = false)
        {
            var file = await configMedia.TakeVideo();
            if (file != null)
            {                
                    UploadFile(file.Path, file.GetStream().Length, null, index, isUpldate);                
            }
        }

        /// <summary>
        /// Uploads one file by path, or from bytes when byteFile is given. With isUpdate it first
        /// removes the entry at index, then inserts the new one at that index, so the list shows
        /// the placeholder during the upload.
        /// </summary>
        async void UploadFile(string pathFile, long sizeFile, byte[] byteFile = null, int index = 0, bool isUpdate = false)
        {
            CameraQLXDModel camera = new CameraQLXDModel();
            try
            {
                isLoadFile = true;
                var strName = $"PhanAnhVPXD";
                // The extension is the text after the last dot of the path: "/x/clip.mov" gives
                // "mov". A path with no dot yields the whole path.
                var format = pathFile.Split('.').Last();
                // The millisecond timestamp keeps names from the same prefix distinct, giving for
                // example PhanAnhVPXD_<timestamp>.mov.
                var newFileName = $"{strName}_{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.{format}";

                camera.TenFile = newFileName;
                camera.SizeFile = sizeFile;
                // IsUpload true marks the placeholder as in progress until the server answers.
                camera.IsUpload = true;
                camera.PathFile = pathFile;
                camera.IMGShow = pathFile;

                if (isUpdate)
                {
                    XoaMedia(DanhSachMedia2[index]);
                }
                if (DanhSachMedia2 == null)
                {
                    DanhSachMedia2 = new ObservableCollection<CameraQLXDModel>();
                }
                DanhSachMedia2.Insert(index, camera);
                uploadImageView();

                var headers = new Dictionary<string, string>();
                // The server receives the user's unit ID as a request header with every upload.
                headers.Add("donViID", configData.GetDonViID().ToString());

                string result;
                var url = "https://upload.example/app/Service_QLXD/api/UploadFileAlfrescoFTP";

                if (byteFile != null)
                {
                    result = await configHttpService.PostUploadFileAsync(url, newFileName, byteFile, headers);
                }
                else
                {
                    result = await configHttpService.PostUploadFileAsync(url, newFileName, pathFile, headers);
                }
                // A non-empty reply is taken as the stored file URL. It is later read by
                // UnAcceptComand as UrlIMG.
                if (!string.IsNullOrEmpty(result))
                {
                    camera.UrlIMG = result;
                    camera.IsUpload = false;
                    isLoadFile = false;
                    uploadImageView();
                }
                else
                {
                    // An empty reply means failure: the placeholder is removed and a failure toast
                    // is shown.
                    camera.IsUpload = false;
                    isLoadFile = false;
                    uploadImageView();
                    XoaMedia(camera);
                    configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex,"ThamDinhViewModel", "UploadFile");
                System.Console.WriteLine(ex);
                // Exceptions end the same way as an empty reply. Removal here does not throw if
                // the item was never inserted.
                camera.IsUpload = false;
                isLoadFile = false;
                XoaMedia(camera);
                configUserDialog.Toast("Tải tập tin không thành công!", 2000, 2, StyleMessageToast.FAIL);
            }
        }
        /// <summary>
        /// Remove does nothing when the item is absent; the snapshot is rebuilt in either case.
        /// </summary>
        void XoaMedia(CameraQLXDModel item)
        {
            DanhSachMedia2.Remove(item);
            uploadImageView();
        }
        void uploadImageView()
        {
            // A new list instance on each call, so the property value changes even when the items
            // are the same objects.
            lstImageView = new List<CameraQLXDModel>(DanhSachMedia2);
        }
    }
}

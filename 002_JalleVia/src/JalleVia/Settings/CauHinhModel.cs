/*
 * Holds the app's API base addresses and a comma-separated list of candidate start pages, and
 * narrows that list to one start page. LoadFromString builds a fresh instance from JSON,
 * ResetSetting puts the address properties back, and LayDuLieuGiaDinhTest picks the start page.
 * LayDuLieuGiaDinhTest scans StartPage left to right and keeps the first page name it knows. It
 * also sets the shared static App.TypeStart and App.IsKhongChoiForceData to match that page, so
 * these flags depend on when it runs.
 */
using JalleVia.Helpers;
using JalleVia.Helpers.Static;
using JalleVia.Models;
using JalleVia.Models.Original.BanHang;
using JalleVia.Views;
using JalleVia.Views.Dashboard;
using JalleVia.Views.DoanhNghiep.NguoiBan;
using JalleVia.Views.HeThong;
using JalleVia.Views.Original._1_6_Admin;
using JalleVia.Views.Original.AdminCover;
using JalleVia.Views.Original.BienDong;
using JalleVia.Views.Original.VanBan;
using JalleVia.Views.TapVu.UC_Cum.MayBom;
using JalleVia.Views.TapVu.UC_Cum.Person;
using JalleVia.Views.TapVu.UC_Cum.Task;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace JalleVia.Settings
{
    public class CauHinhModel
    {
        #region JALLEVIA
        public string ApiDomain_JalleVia { get; set; } = "https://nguoidan.district-one.example/";
        public string ApiBase_JalleVia { get; set; } = "https://api.district-one.example";
        public string ApiBase { get; set; } = "https://api.city-two.example";
        public string ApiNguoiDan { get; set; } = "https://nguoidan.city-two.example/";
        public string ApiDomain_PritaTro { get; set; } = "https://nguoidan.city-two.example/";
        #endregion

        /// <summary>
        /// The order here is the priority order, because LayDuLieuGiaDinhTest stops at the first
        /// name it knows. With this default the split gives three names, and the first,
        /// HeThong_QuanLyKhachHang, matches at once. StartPage becomes that single name,
        /// IsKhongChoiForceData becomes false, and TypeStart is not changed.
        /// </summary>
        public string StartPage { get; set; } = nameof(HeThong_QuanLyKhachHang) + "," +
            nameof(HeThongLayDuLieu_DiaDanh) + "," +
            nameof(ManHinhChoFull);

        public string ApiDomain { get; set; } = "https://nguoidan.district-one.example/";

        /// <summary>
        /// Sets all six address properties and leaves StartPage alone, so a start page already
        /// narrowed by LayDuLieuGiaDinhTest survives a reset.
        /// </summary>
        public void ResetSetting()
        {
            ApiBase_JalleVia = "https://api.district-one.example";
            ApiDomain_JalleVia = "https://nguoidan.district-one.example/";

            ApiBase = "https://api.city-two.example";
            ApiNguoiDan = "https://nguoidan.city-two.example/";
            ApiDomain_PritaTro = "https://nguoidan.city-two.example/";
            ApiDomain = "https://nguoidan.city-two.example/";
        }

        /// <summary>
        /// Returns a new object and leaves this instance unchanged, so the caller must keep the
        /// result. Json.NET builds it with the default constructor, so properties missing from the
        /// JSON keep the initial values above. Malformed JSON makes JsonConvert throw.
        /// </summary>
        public CauHinhModel LoadFromString(string _data)
        {
            return JsonConvert.DeserializeObject<CauHinhModel>(_data);
        }

        public void LayDuLieuGiaDinhTest()
        {
            // Split does no trimming. A name with a space around it, such as " ManHinhChoFull",
            // matches no branch, and the comparisons below are exact and case-sensitive.
            var _typeProviders = StartPage.Split(',');
            // If no element matches, the loop ends without a break. StartPage then stays the full
            // comma list, and neither App flag is changed.
            for (var _pi = 0; _pi < _typeProviders.Length; _pi++)
            {
                string _type = _typeProviders[_pi].ToString();
                // This branch, and the branches for T_ThoiTheNguoiDan, HeThongLayDuLieu_DiaDanh
                // and ManHinhChoFull, leave App.TypeStart at whatever value it already had.
                if (_type.Equals(nameof(HeThong_QuanLyKhachHang)))
                {
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(UyBanNhanDan_DashboardCongVan)))
                {
                    App.TypeStart = Constant.TYPESTART_CQUYEN;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(HinhThuc_BienDong)))
                {
                    App.TypeStart = Constant.TYPESTART_BIENDONG;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }

                else if (_type.Equals(nameof(DongIn_ListView)))
                {
                    App.TypeStart = Constant.TYPESTART_INPHAT;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(DangInPhat_ListView)))
                {
                    App.TypeStart = Constant.TYPESTART_DANGINPHAT;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(BanHang_DoanhNghiepBrowerView)))
                {
                    App.TypeStart = Constant.TYPESTART_DOANHNGHIEP;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(T_ThoiTheNguoiDan)))
                {
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(HeThongLayDuLieu_DiaDanh)))
                {
                    StartPage = _type;
                    App.IsKhongChoiForceData = true;
                    break;
                }
                else if (_type.Equals(nameof(ManHinhChoFull)))
                {
                    StartPage = _type;
                    App.IsKhongChoiForceData = true;
                    break;
                }

                else if (_type.Equals(nameof(Task_ListView)))
                {
                    App.TypeStart = Constant.TYPESTART_GIAOVIEC;
                    StartPage = _type;
                    App.IsKhongChoiForceData = true;
                    break;
                }
                else if (_type.Equals(nameof(NgungKinhDoanh_ListView)))
                {
                    App.TypeStart = Constant.TYPESTART_UYBAN;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(ChoXetDuyet_ListView)))
                {
                    App.TypeStart = Constant.TYPESTART_CONGVAN;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(Task_TapVu_QuanLy_ListView)))
                {
                    App.TypeStart = Constant.TYPESTART_CUM;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
                else if (_type.Equals(nameof(UyBanNhanDan_ThongKeView)))
                {
                    App.TypeStart = Constant.TYPESTART_THONGKECHUNG;
                    StartPage = _type;
                    App.IsKhongChoiForceData = false;
                    break;
                }
            }

            // For a non-generic type, typeof(...).Name equals nameof(...). A Task_ListView start
            // therefore becomes "Task_ListView,YeuCauNgay_ListView", which is a two-name list
            // again. Running the method again matches Task_ListView first and yields the same
            // value.
            if (StartPage == typeof(Task_ListView).Name)
            {
                StartPage = $"{StartPage},{nameof(YeuCauNgay_ListView)}";
            }
        }


    }
}

/*
 * Holds the data for one entry of the main load page: int fields such as ConHan, QuaHan,
 * SapDenHan, Tong and their GV variants, plus lists taken from the dashboard tables
 * (ViPhamDashSQLiteModel rows, a ThongKeDN_Tong summary, HoSoCongViecModel rows). Only lstNhacViec
 * goes through SetProperty; every other member is a plain auto-property.
 */
using Plugin.Calendars.Abstractions;
using SQLite;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models.Main
{
    #region main load page
    public class MainLoadModel: ObservableProperty
    {
        #region MainLoadModel
        public string MaLoaiChucNang { get; set; }
        public int ConHan { get; set; }
        public int QuaHan { get; set; }
        public int SapDenHan { get; set; }
        public int Tong { get; set; }
        public string GhiChu { get; set; }
        public string Extend { get; set; }
        public int TongGV { get; set; }
        public int ConHanGV { get; set; }
        public int QuaHanGV { get; set; }
        public List<ViPhamDashSQLiteModel> lstViPham { get; set; }
        public ThongKeDN_Tong dnTong { get; set; }
        public List<DanhGiaHaiLongObj> lstHaiLong { get; set; }
        /// <summary>
        /// Calendar events from Plugin.Calendars. Replacing the whole collection goes through
        /// SetProperty, while adding or removing items relies on ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CalendarEvent> lstNhacViec
        {
            get
            {
                return _lstNhacViec;
            }
            set
            {
                SetProperty(ref _lstNhacViec, value);
            }
        }

        private ObservableCollection<CalendarEvent> _lstNhacViec;

        public List<HoSoCongViecModel> lsthsCongViec { get; set; }
        public ObjectThongKePhanAnh dataPhanAnh_New { get; set; }

        public int ViTri { get; set; }
        #endregion
    }
    #endregion
}

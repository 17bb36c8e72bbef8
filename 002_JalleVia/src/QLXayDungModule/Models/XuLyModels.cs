using JalleVia.Models;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;

namespace QLXayDungModule.Models
{
    /// <summary>
    /// The handling step chosen on a report: the report (ID, MaLoaiViPham), the step (LoaiXL) and,
    /// for enforcement, the decision (QuyetDinhID, QuyetDinhItem).
    /// </summary>
    public class XuLyParam
    {
        public long ID { get; set; }
        public LoaiXuLy LoaiXL { get; set; }
        public string MaLoaiViPham { get; set; }
        public long? QuyetDinhID { get; set; }
        public object QuyetDinhItem { get; set; }
    }

    /// <summary>
    /// A report status offered as a filter; IsSelected is toggled on the screen.
    /// </summary>
    public class TinhTrangModel : ObservableProperty
    {
        public int TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }

        private bool _isSelected;
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    }

    /// <summary>
    /// A penalty decision being drawn up: its kind, number and suffix, content, date and the files
    /// attached to it (Medias, joined by "@" into TepDinhKemQuyetDinh).
    /// </summary>
    public class XuLyLapQuyetDinhModel
    {
        public int ID { get; set; }
        public DM_LoaiQuyetDinh LoaiQuyetDinh { get; set; }
        public int SoQuyetDinh { get; set; }
        public string SufixSoQuyetDinh { get; set; }
        public string NoiDungXuLy { get; set; }
        public DateTime NgayXuLy { get; set; }
        public List<CameraQLXDModel> Medias { get; set; }
        public string TepDinhKemQuyetDinh { get; set; }
    }
}

/*
 * Declares two bindable service records. Only members written through SetProperty raise
 * PropertyChanged, and only when the value changes; the plain auto-properties change silently, so
 * a bound view sees them only when the item is rebound.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalleVia.Models;
using JalleVia.Models.Main;

namespace JalleVia.Models.Chats
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class App_ThongKe_GiaoViec_QuaTrinhByID_Result : ObservableProperty
    {
        /// <summary>
        /// Assigning a new list notifies; adding to or removing from the held List&lt;T&gt; does
        /// not, since it raises no change events.
        /// </summary>
        private List<ListFile> _attachFileEntrys;
        public List<ListFile> attachFileEntrys { get => _attachFileEntrys; set => SetProperty(ref _attachFileEntrys, value); }
        private bool _isListFile;
        public bool IsListFile { get => _isListFile; set => SetProperty(ref _isListFile, value); }
        public DateTime? NgayChuyen { get; set; }
        public string NguoiChuyen { get; set; }
        public string NguoiNhan { get; set; }
        public string NoiDung { get; set; }
        public string TenTrangThai { get; set; }
        public int TinhTrangID { get; set; }
        public string UpLoadURL { get; set; }
    }

    public class ListUser : ObservableProperty
    {
        /// <summary>
        /// Avatar, isCreate and TenPhongBan notify, so a shown member redraws when they are
        /// rewritten; FullName and TenChucVu do not.
        /// </summary>
        private string _avatar;
        public string Avatar { get => _avatar; set => SetProperty(ref _avatar, value); }
        public string FullName { get; set; }
        public long Id { get; set; }
        public long idFlag { get; set; }
        private bool _isCreate;
        public bool isCreate { get => _isCreate; set => SetProperty(ref _isCreate, value); }
        public string TenChucVu { get; set; }
        private string _tenPhongBan;
        public string TenPhongBan { get => _tenPhongBan; set => SetProperty(ref _tenPhongBan, value); }
    }
}

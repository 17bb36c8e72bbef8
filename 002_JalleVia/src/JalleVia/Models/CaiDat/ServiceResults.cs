using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JalleVia.Models;

namespace JalleVia.Models.CaiDat
{
    // The shapes of the results the services return and of the parameters sent to them, with the
    // members their callers read and write (the service stand-in answers in these shapes).
    public class GopY_Lst_Result : ObservableProperty
    {
        public long Id { get; set; }
        private bool _isReply;
        public bool IsReply { get => _isReply; set => SetProperty(ref _isReply, value); }
        private bool _isShowDetail;
        public bool IsShowDetail { get => _isShowDetail; set => SetProperty(ref _isShowDetail, value); }
        private bool _isShowReply;
        public bool IsShowReply { get => _isShowReply; set => SetProperty(ref _isShowReply, value); }
        public DateTime? NgayGui { get; set; }
        public string NoiDung { get; set; }
        public string NoiDungTraLoi { get; set; }
        public string TenNguoiTraLoi { get; set; }
        public DateTime? ThoiGianTraLoi { get; set; }
        public string ThongTinNguoiGui { get; set; }
        private string _username;
        public string Username { get => _username; set => SetProperty(ref _username, value); }
    }
}

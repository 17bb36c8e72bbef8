/*
 * Code-behind for a building-permit list page. It builds a per-item template that pairs a permit
 * card with an action bar. Item fields bind to each permit, while commands and flags bind to the
 * BindingContext of the element named giayphepxd, cast to GiayPhepXayDungPageModel. Toolbar and
 * back-button handlers forward to methods on giayphepxd. Card events either download a file
 * through the page model or open a history popup filled from page-model state.
 */
using Plugin.Media.Abstractions;
using QL_GiaoThong.Models;
using QLXayDungModule.Commons;
using QLXayDungModule.PageModel.DuLieuNen;
using ShareUtilitys.XuLy;
using System;
using ShareControlXayDung.Models;
using ShareControlXayDung.Services;
using ShareResourcesXayDung;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Helps;
using JalleVia.Resources;
using QLXayDungModule.CommonsView;
using Xamarin.Essentials;
using QLXayDungModule.PageModel;
using System.Collections.Generic;
using QLXayDungModule.Controls;
using Rg.Plugins.Popup.Extensions;
using QLXayDungModule.ContentModal.Map;
using QLXayDungModule.ControlAPIPagination;
using QLXayDungModule.ContentPages.BaoCao;
using ShareUtilitys;
using PanCardView.Extensions;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
        public DanhSachGiayPhepXDView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each realised item gets a fresh two-row grid: row 0 sizes to the card's content, and row
        /// 1 holds the action bar at a fixed 45 units.
        /// </summary>
        private DataTemplate CreateGiayPhepItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

                // Plain bindings here resolve against the permit item. Bindings with source:
                // giayphepxd reach the page model, because inside a template the BindingContext is
                // the item, not the page.
                Template_CongTrinh congTrinh = new Template_CongTrinh();
                congTrinh.SetBinding(Template_CongTrinh.SoGiayPhepProperty, new Binding("SoGiayPhep"));
                congTrinh.SetBinding(Template_CongTrinh.ChuDauTuProperty, new Binding("ChuDauTu"));
                congTrinh.SetBinding(Template_CongTrinh.SoToProperty, new Binding("SoTo"));
                congTrinh.SetBinding(Template_CongTrinh.SoThuaProperty, new Binding("SoThua"));
                congTrinh.SetBinding(Template_CongTrinh.DiaChiProperty, new Binding("DiaChi"));
                congTrinh.SetBinding(Template_CongTrinh.DienTichProperty, new Binding("DienTichXayDung"));
                congTrinh.SetBinding(Template_CongTrinh.DienTichDatProperty, new Binding("DienTichDat"));
                congTrinh.SetBinding(Template_CongTrinh.NgayCapProperty, new Binding("NgayCap"));
                congTrinh.SetBinding(Template_CongTrinh.FileGiayPhepProperty, new Binding("LstFileGiayPhep"));
                congTrinh.SetBinding(Template_CongTrinh.FileBanVeProperty, new Binding("LstFileBanVe"));
                congTrinh.SetBinding(Template_CongTrinh.NgayKhoiCongProperty, new Binding("NgayKhoiCong"));
                congTrinh.SetBinding(Template_CongTrinh.NgayHoanThanhProperty, new Binding("NgayHoanThanh"));
                congTrinh.SetBinding(Template_CongTrinh.SoLuotKiemTraProperty, new Binding("SoLuotKiemTra"));
                congTrinh.SetBinding(Template_CongTrinh.GiayPhepXayDungIDProperty, new Binding("ID"));
                congTrinh.SetBinding(Template_CongTrinh.XemListKiemTraCommandProperty, new Binding("BindingContext.XemListKiemTraCommand", source: giayphepxd));
                // These handlers are attached on every card the template creates, so each card
                // routes its taps back to this page's methods.
                congTrinh.XemListPhanAnhEventHandler += ShowListLichSu;
                congTrinh.TapXemFile += Template_CongTrinh_TapXemFile;
                congTrinh.SetBinding(Template_CongTrinh.NgayKiemTraCuoiProperty, new Binding("ThongTinKiemTraLast"));
                grid.Children.Add(congTrinh);

                CustomBarChucNang chucNang = new CustomBarChucNang();
                chucNang.SetBinding(CustomBarChucNang.Text_1Property, new Binding("TenDonViCap"));
                chucNang.SetBinding(CustomBarChucNang.Text_2Property, new Binding("TenPhuong"));
                // IsXuLy is set to a constant rather than bound, so every item shows the
                // processing action. Only the map action depends on IsKiemTraCongTrinh.
                chucNang.SetValue(CustomBarChucNang.IsXuLyProperty, true);
                chucNang.SetBinding(CustomBarChucNang.IsMapProperty, new Binding("BindingContext.IsKiemTraCongTrinh", source: giayphepxd));
                chucNang.SetBinding(CustomBarChucNang.GoMapCommandProperty, new Binding("BindingContext.GoMapXayDung_GG", source: giayphepxd));
                chucNang.SetBinding(CustomBarChucNang.XuLyCommandProperty, new Binding("BindingContext.XuLyCommand", source: giayphepxd));
                // Binding to "." passes the whole permit item as the command parameter, so
                // XuLyCommand and GoMapXayDung_GG know which permit was tapped.
                chucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, new Binding("."));
                Grid.SetRow(chucNang, 1);
                grid.Children.Add(chucNang);

                return grid;
            });
        }

        private void ShowInfoApp(object sender, EventArgs e)
        {
            giayphepxd.ViewInfoApp_Tapped();
        }
        private void GoVETinh(object sender, EventArgs e)
        {
            giayphepxd.GoVeTinh();
        }
        private void CloseView(object sender, EventArgs e)
        {
            giayphepxd.CloseView_Button();
        }
        /// <summary>
        /// Returning true consumes the hardware back press, so the platform does not pop the page
        /// itself. Closing is left to CloseView_Button.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            CloseView(this, null);
            return true;
        }

        /// <summary>
        /// Only the first path is downloaded. For example, with two files in the list, only e[0] is
        /// wrapped in a DownloadFile_Base. A null or empty list does nothing.
        /// </summary>
        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            if(e != null && e.Count > 0)
            {
                QLXayDungModule.Commons.DownloadFile_Base download = new Commons.DownloadFile_Base(e[0]);
                ((GiayPhepXayDungPageModel)giayphepxd.BindingContext).DownloadFileCommand.Execute(download);
            }
        }

        /// <summary>
        /// The sender is not used, so the popup's contents do not depend on which card was tapped.
        /// All report fields are read from the page model at tap time. SelectedTraCuuHoSo must be
        /// non-null by then, or reading SoHoSo throws a NullReferenceException.
        /// </summary>
        private void ShowListLichSu(object sender, EventArgs e)
        {
            MasterDetail.PushPopupAsync(new ListLichSuKiemTraModal(new ReportModel(){ DanhSach = ((GiayPhepXayDungPageModel)giayphepxd.BindingContext).ListDataDetailGiayPhep, DiaChi = ((GiayPhepXayDungPageModel)giayphepxd.BindingContext).TimDiaChiText, so_ho_so = ((GiayPhepXayDungPageModel)giayphepxd.BindingContext).SelectedTraCuuHoSo.SoHoSo, ngay_tao = ((GiayPhepXayDungPageModel)giayphepxd.BindingContext).SelectedTraCuuHoSo.NgayTao, ngay_hen_tra = ((GiayPhepXayDungPageModel)giayphepxd.BindingContext).SelectedTraCuuHoSo.NgayHenTra}));
        }
    }
}

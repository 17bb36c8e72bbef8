/*
 * Turns a tap on a listed report into a request to record the enforcement of its decision. The
 * report's ID, violation type code and decision ID go to the page view model's XuLyCommand. The
 * report object also goes along as the decision item. The handling kind is fixed to decision
 * enforcement.
 */
using QLXayDungModule.Models;
using ShareXayDung.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    /// <summary>
    /// The reports whose penalty decision awaits enforcement; handling one opens its enforcement.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachThiHanhQuyetDinhView : ContentPage
    {
        public DanhSachThiHanhQuyetDinhView()
        {
            InitializeComponent();
        }

        void TappedXuLy_TappedView(object sender, System.EventArgs e)
        {
            // Only a report row as sender is handled; any other sender is ignored. The
            // BindingContext cast throws unless the page is bound to
            // DanhSachThiHanhQuyetDinhViewModel.
            if (!(sender is PhanAnhVPXD_TraCuu_Result phanAnh)) return;
            ((DanhSachThiHanhQuyetDinhViewModel)BindingContext).XuLyCommand.Execute(new XuLyParam
            {
                ID = phanAnh.ID,
                LoaiXL = LoaiXuLy.ThiHanhQuyetDinh,
                MaLoaiViPham = phanAnh.MaLoaiViPham,
                QuyetDinhID = phanAnh.QuyetDinhID,
                QuyetDinhItem = phanAnh,
            });
        }
    }
}

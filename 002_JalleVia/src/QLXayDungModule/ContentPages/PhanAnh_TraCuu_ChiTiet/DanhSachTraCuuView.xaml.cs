/*
 * Code-behind for a Xamarin.Forms page listing looked-up reports, which routes taps to commands on
 * its DanhSachTraCuuViewModel binding context. Tapping a report's handling area stores that report
 * in phanAnhXuLy and opens an overlay inside stackContainFilter; a later button tap reads that
 * stored report to build a XuLyParam. So a report must be tapped before a handling button. The
 * file list and the handling view share the same container, and one close routine hides both.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTraCuuView : ContentPage
    {
        public DanhSachTraCuuView()
        {
            // Named elements such as tinhTrangs and phananhs are set only by InitializeComponent,
            // so the templates must be assigned after it.
            InitializeComponent();
            BindableLayout.SetItemTemplate(tinhTrangs, CreateTinhTrangItemTemplate());
            phananhs.ItemTemplate = CreatePhanAnhItemTemplate();
        }

        /// <summary>The report whose handling buttons are shown.</summary>
        ShareXayDung.Models.PhanAnhVPXD_TraCuu_Result phanAnhXuLy;

        void ShowFilter_Clicked(object sender, System.EventArgs e)
        {
            filterView.IsVisible = !filterView.IsVisible;
        }

        /// <summary>
        /// The LoaiXuLy argument is ignored; only the sender goes to the command.
        /// </summary>
        void ItemPhanAnhVPXD_TappedShowDetailEventHandler(object sender, Models.LoaiXuLy e)
        {
            ((DanhSachTraCuuViewModel)BindingContext).XemChiTietCommand.Execute(sender);
        }

        void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
        {
            _lstFile.ListFileSource = e;
            // Resets Scale to 1 each time the file list opens.
            _lstFile.Scale = 1;
            _lstFile.IsVisible = true;
            stackContainFilter.IsVisible = true;
        }

        /// <summary>
        /// Shows the handling steps the screen offers for the report: record, reply, transfer,
        /// spam or on the spot; drawing up a decision; or enforcing one.
        /// </summary>
        void TappedXuLy_TappedView(object sender, System.EventArgs e)
        {
            // If the sender is not that result type, this is null, and a later button tap sends
            // nothing.
            phanAnhXuLy = sender as ShareXayDung.Models.PhanAnhVPXD_TraCuu_Result;
            var screen = ((DanhSachTraCuuViewModel)BindingContext).ScreenXuLy;
            // At most one panel shows; a screen value outside these three shows none.
            viewButtonXuLy.IsVisible = screen == Models.LoaiScreenXuLy.XuLy;
            viewButtonLapQuyetDinh.IsVisible = screen == Models.LoaiScreenXuLy.LapQuyetDinh;
            viewButtonThiHanhQuyetDinh.IsVisible = screen == Models.LoaiScreenXuLy.ThiHanhQuyetDinh;
            xulyview.IsVisible = true;
            stackContainFilter.IsVisible = true;
        }

        void ViewButton_TappedView(object sender, Models.LoaiXuLy loaiXuLy)
        {
            // The overlay closes even when no report was stored.
            TappedCloseXuLy_TappedView(sender, System.EventArgs.Empty);
            if (phanAnhXuLy == null) return;
            ((DanhSachTraCuuViewModel)BindingContext).XuLyCommand.Execute(new Models.XuLyParam
            {
                ID = phanAnhXuLy.ID,
                LoaiXL = loaiXuLy,
                MaLoaiViPham = phanAnhXuLy.MaLoaiViPham,
                QuyetDinhID = phanAnhXuLy.QuyetDinhID,
                QuyetDinhItem = phanAnhXuLy,
            });
        }

        void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            xulyview.IsVisible = false;
            _lstFile.IsVisible = false;
            stackContainFilter.IsVisible = false;
        }
    }
}

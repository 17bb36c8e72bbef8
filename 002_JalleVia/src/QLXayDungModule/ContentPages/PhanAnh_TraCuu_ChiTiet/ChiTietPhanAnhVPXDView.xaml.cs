/*
 * Keeps the two handling buttons in step with the view model's ScreenXuLy and turns a button tap
 * into a handling request for the shown report.
 */
using QLXayDungModule.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    /// <summary>
    /// A construction report in full; opened to handle it (a push notification), it offers the
    /// handling steps of its screen (ChiTietPhanAnhVPXDViewModel.ScreenXuLy).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnhVPXDView : ContentPage
    {
        public ChiTietPhanAnhVPXDView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each BindingContext change adds a handler, and any property change on the view model
        /// re-evaluates both buttons. At most one button is visible, and neither is for other
        /// screens.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ChiTietPhanAnhVPXDViewModel viewModel)
                viewModel.PropertyChanged += (sender, e) =>
                {
                    viewButtonXuLy.IsVisible = viewModel.ScreenXuLy == LoaiScreenXuLy.XuLy;
                    viewButtonLapQuyetDinh.IsVisible = viewModel.ScreenXuLy == LoaiScreenXuLy.LapQuyetDinh;
                };
        }

        /// <summary>
        /// The handling kind comes from the tapped button. Taps are ignored until the report is
        /// loaded, and no decision ID is passed from here.
        /// </summary>
        void ViewButton_TappedView(object sender, LoaiXuLy loaiXuLy)
        {
            var viewModel = (ChiTietPhanAnhVPXDViewModel)BindingContext;
            if (viewModel.ChiTietViPham == null) return;
            viewModel.XuLyCommand.Execute(new XuLyParam
            {
                ID = viewModel.ChiTietViPham.ID,
                LoaiXL = loaiXuLy,
                MaLoaiViPham = viewModel.ChiTietViPham.MaLoaiViPham,
            });
        }
    }
}

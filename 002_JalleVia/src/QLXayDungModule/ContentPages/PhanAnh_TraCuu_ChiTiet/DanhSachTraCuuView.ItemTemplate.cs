/*
 * Builds the row template for a list of reports on a page whose constructor only loads its markup.
 * Each row is a card made of three stacked parts: a report summary, a processing-details panel,
 * and a status bar with action buttons. Fields come from the row item. Commands and the IsXuLy
 * flag come from the BindingContext of the named list element phananhs. Tap events are wired to
 * handlers on this page class.
 */
using Xamarin.Forms;
using QLXayDungModule.Utils;
using QLXayDungModule.CommonsView;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    public partial class DanhSachTraCuuView : ContentPage
    {
        public DanhSachTraCuuView(string Id,string phanAnhId)
        {
            // Loads the markup and sets the named elements, including phananhs, which the template
            // bindings use as their source.
            InitializeComponent();
        }

        /// <summary>
        /// Returns a factory template, so every row realized by the list gets its own fresh set of
        /// controls and event subscriptions.
        /// </summary>
        private DataTemplate CreatePhanAnhItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemPhanAnh = new ItemPhanAnhVPXD
                {
                    Padding = new Thickness(2)
                };
                // The "." path hands the whole row object to the control rather than a single
                // property.
                itemPhanAnh.SetBinding(ItemPhanAnhVPXD.ItemVPTTSourceProperty, new Binding("."));
                // A row's own BindingContext is the row item, so commands are reached through
                // phananhs's BindingContext with a path that starts with "BindingContext."
                itemPhanAnh.SetBinding(ItemPhanAnhVPXD.XemTapTinTappedProperty, new Binding("BindingContext.XemTapTinCommand", source: phananhs));
                itemPhanAnh.SetBinding(ItemPhanAnhVPXD.XemTapTinAlfrescoTappedProperty, new Binding("BindingContext.XemTapTinAlfrescoCommand", source: phananhs));
                // The summary and the processing panel both raise the same detail handler, so
                // tapping either part of a card behaves the same.
                itemPhanAnh.TappedShowDetailEventHandler += ItemPhanAnhVPXD_TappedShowDetailEventHandler;

                var noiDungXuLy = new ItemNoiDungXuLyPhanAnhVPXD();
                // The panel gets the whole row through ItemSource and also each field separately.
                // Each path must match a property name on the row item, for example NgayLapQD
                // reads from NgayLapQuyetDinh.
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.ItemSourceProperty, new Binding("."));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SoBBProperty, new Binding("SoBB"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SufixSoBBProperty, new Binding("SufixSoBB"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayLapBBProperty, new Binding("NgayLapBB"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayChuyenBBProperty, new Binding("NgayChuyenBB"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NguoiChuyenBBProperty, new Binding("NguoiChuyenBB"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungChuyenBBProperty, new Binding("NoiDungChuyenBB"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayPhanHoiProperty, new Binding("NgayPhanHoi"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NguoiPhanHoiProperty, new Binding("NguoiPhanHoi"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungPhanHoiProperty, new Binding("NoiDungPhanHoi"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayXLTinRacProperty, new Binding("NgayXLTinRac"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NguoiXLTinRacProperty, new Binding("NguoiXLTinRac"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungXLTinRacProperty, new Binding("NoiDungXLTinRac"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SoQDProperty, new Binding("SoQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.SufixSoQDProperty, new Binding("SufixSoQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.LoaiQDProperty, new Binding("LoaiQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.FileQDProperty, new Binding("FileQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungXuLyQDProperty, new Binding("NoiDungXuLyQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayLapQDProperty, new Binding("NgayLapQuyetDinh"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NgayThiHanhQDProperty, new Binding("NgayThiHanhQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.FileThiHanhQDProperty, new Binding("FileThiHanhQD"));
                noiDungXuLy.SetBinding(ItemNoiDungXuLyPhanAnhVPXD.NoiDungThiHanhQDProperty, new Binding("NoiDungThiHanhQD"));
                noiDungXuLy.TappedShowDetailEventHandler += ItemPhanAnhVPXD_TappedShowDetailEventHandler;
                // Tapping to view attached files goes to a handler separate from the detail tap.
                noiDungXuLy.TappedShowListFile += Template_CongTrinh_TapXemFile;

                // Looks in the page resources first and falls back to the application resources.
                // The Color cast below requires the value found to be a Color.
                object camPhanNhatColor;
                if (!Resources.TryGetValue("CamPhanNhatColor", out camPhanNhatColor))
                    camPhanNhatColor = Application.Current.Resources["CamPhanNhatColor"];

                var frameXuLy = new Frame
                {
                    StyleId = "frameXuLy",
                    Padding = new Thickness(5),
                    BackgroundColor = (Color)camPhanNhatColor,
                    CornerRadius = 0,
                    HasShadow = false,
                    Margin = new Thickness(5),
                    Content = noiDungXuLy
                };

                var xuLyView = new ContentView
                {
                    IsVisible = true,
                    Content = frameXuLy
                };
                // When the row's TinhTrangID matches "1", the processing panel is hidden. When it
                // stops matching, the trigger restores IsVisible to the true set above.
                var tinhTrangTrigger = new DataTrigger(typeof(ContentView))
                {
                    Binding = new Binding("TinhTrangID"),
                    Value = "1"
                };
                tinhTrangTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                xuLyView.Triggers.Add(tinhTrangTrigger);

                var barChucNang = new CustomBarChucNang();
                barChucNang.SetBinding(CustomBarChucNang.Text_1Property, new Binding("TenTinhTrang"));
                // IsXuLy comes from the page-level context, so every row shows the same value.
                barChucNang.SetBinding(CustomBarChucNang.IsXuLyProperty, new Binding("BindingContext.IsXuLy", source: phananhs));
                barChucNang.SetBinding(CustomBarChucNang.TappedChatProperty, new Binding("BindingContext.GoChatCommand", source: phananhs));
                barChucNang.SetBinding(CustomBarChucNang.TappedChiTietProperty, new Binding("BindingContext.XemChiTietCommand", source: phananhs));
                // The row item is the command parameter, so the chat and detail commands know
                // which report was tapped.
                barChucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, new Binding("."));
                // The converter turns the status id into the bar's background color, so the color
                // follows any change in TinhTrangID.
                barChucNang.SetBinding(CustomBarChucNang.BackgroundColorFrameProperty, new Binding("TinhTrangID", converter: new GetColorByTinhTrangConverter()));
                // The process action is an event to a page handler, not a bound command.
                barChucNang.TappedXuLyEventHandler += TappedXuLy_TappedView;

                // Zero spacing keeps the three parts flush inside the bordered frame.
                var content = new StackLayout
                {
                    Spacing = 0
                };
                content.Children.Add(itemPhanAnh);
                content.Children.Add(xuLyView);
                content.Children.Add(barChucNang);

                var frame = new Frame
                {
                    CornerRadius = 0,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    BorderColor = Color.FromHex("#BDBDBD"),
                    Content = content
                };

                // The outer padding gives the gap between neighbouring cards, since the frame
                // itself has no margin.
                var root = new StackLayout
                {
                    Padding = new Thickness(5)
                };
                root.Children.Add(frame);
                return root;
            });
        }
    }
}

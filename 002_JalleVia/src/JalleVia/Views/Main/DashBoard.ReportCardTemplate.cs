/*
 * Builds in code a dashboard ViewCell that stacks two statistics sections inside a styled
 * MaterialFrame. Each section is a two-row Grid: a HeaderThongKe_DashBoardView with counts and tap
 * commands in row 0, and a StackLayout in row 1 that renders a bound list through BindableLayout.
 * Every binding uses dashboardlst as its explicit source with a "BindingContext." path, so values
 * and commands come from that control's binding context rather than the cell's own.
 */
using JalleVia.Constants;
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout;
using JalleVia.Models;
using JalleVia.Resources;
using JalleVia.Views.popup;
using JalleVia.Views.PortraitPhotoCropper;
using JalleVia.Views.Popup;
using FFImageLoading;
using FFImageLoading.Transformations;
using Plugin.Calendars;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        private ViewCell CreatePhanAnhModuleCell()
        {
            var cell = new ViewCell();

            var frame = new MaterialFrame();
            object frameStyle;
            // The page's resources are checked first, then the application's. If neither has the
            // key, frameStyle stays null and the frame gets a null Style.
            if (!Resources.TryGetValue("FrameDashboardModule", out frameStyle) && Application.Current != null)
                Application.Current.Resources.TryGetValue("FrameDashboardModule", out frameStyle);
            frame.Style = (Style)frameStyle;

            // Two auto-height rows: the first section takes row 0 by default, and the second is
            // moved to row 1 further down.
            var content = new Grid();
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // All reports
            var phanAnhGrid = new Grid();
            // Tapping anywhere in this grid runs the same command that the header's three tap
            // properties are bound to below.
            var phanAnhTap = new TapGestureRecognizer();
            phanAnhTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoDsViPhamThongKe", source: dashboardlst));
            phanAnhGrid.GestureRecognizers.Add(phanAnhTap);
            phanAnhGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            phanAnhGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var phanAnhHeader = new HeaderThongKe_DashBoardView();
            // The two sections differ here only in the header background colour string.
            phanAnhHeader.SetValue(HeaderThongKe_DashBoardView.Title_BackgroundColorProperty, "#00BFFF");
            phanAnhHeader.SetBinding(HeaderThongKe_DashBoardView.intQuaHanProperty, new Binding("BindingContext.QuaHanPA", source: dashboardlst));
            phanAnhHeader.SetBinding(HeaderThongKe_DashBoardView.intConHanProperty, new Binding("BindingContext.ConHanPA", source: dashboardlst));
            phanAnhHeader.SetBinding(HeaderThongKe_DashBoardView.ConHan_TappedProperty, new Binding("BindingContext.GoDsViPhamThongKe", source: dashboardlst));
            phanAnhHeader.SetBinding(HeaderThongKe_DashBoardView.QuaHan_TappedProperty, new Binding("BindingContext.GoDsViPhamThongKe", source: dashboardlst));
            phanAnhHeader.SetBinding(HeaderThongKe_DashBoardView.Sum_TappedProperty, new Binding("BindingContext.GoDsViPhamThongKe", source: dashboardlst));
            // isKhongHan is set to false for both headers.
            phanAnhHeader.SetValue(HeaderThongKe_DashBoardView.isKhongHanProperty, false);
            phanAnhHeader.SetBinding(HeaderThongKe_DashBoardView.SumIntProperty, new Binding("BindingContext.TongPA", source: dashboardlst));
            phanAnhHeader.SetValue(HeaderThongKe_DashBoardView.TitleProperty, "PHẢN ÁNH");
            phanAnhGrid.Children.Add(phanAnhHeader);

            var phanAnhUserList = new StackLayout();
            // BindableLayout creates one child view per item in PhanAnhUser. If the source is null
            // or empty, no children are created and only the header shows.
            phanAnhUserList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("BindingContext.PhanAnhUser", source: dashboardlst));
            // Row 1 places the list below the header, which sits in row 0 of the same grid.
            Grid.SetRow(phanAnhUserList, 1);
            // CreatePhanAnhUserItemView is called once for each item to build its view.
            BindableLayout.SetItemTemplate(phanAnhUserList, new DataTemplate(CreatePhanAnhUserItemView));
            phanAnhGrid.Children.Add(phanAnhUserList);

            content.Children.Add(phanAnhGrid);

            // Unsatisfied reports
            var khongHaiLongGrid = new Grid();
            // The second section goes in row 1 of the outer grid.
            Grid.SetRow(khongHaiLongGrid, 1);
            khongHaiLongGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            khongHaiLongGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var khongHaiLongHeader = new HeaderThongKe_DashBoardView();
            khongHaiLongHeader.SetValue(HeaderThongKe_DashBoardView.Title_BackgroundColorProperty, "#03fc84");
            khongHaiLongHeader.SetBinding(HeaderThongKe_DashBoardView.intQuaHanProperty, new Binding("BindingContext.QuaHanPACHL", source: dashboardlst));
            khongHaiLongHeader.SetBinding(HeaderThongKe_DashBoardView.intConHanProperty, new Binding("BindingContext.ConHanPACHL", source: dashboardlst));
            khongHaiLongHeader.SetValue(HeaderThongKe_DashBoardView.isKhongHanProperty, false);
            // Unlike the first section, in-time and overdue taps run separate commands. Sum_Tapped
            // is not bound, and this grid has no tap recognizer of its own.
            khongHaiLongHeader.SetBinding(HeaderThongKe_DashBoardView.ConHan_TappedProperty, new Binding("BindingContext.GoDanhSach_PACHLToanDonVi_CH", source: dashboardlst));
            khongHaiLongHeader.SetBinding(HeaderThongKe_DashBoardView.QuaHan_TappedProperty, new Binding("BindingContext.GoDanhSach_PACHLToanDonVi_QH", source: dashboardlst));
            khongHaiLongHeader.SetBinding(HeaderThongKe_DashBoardView.SumIntProperty, new Binding("BindingContext.TongPACHL", source: dashboardlst));
            khongHaiLongHeader.SetValue(HeaderThongKe_DashBoardView.TitleProperty, "PHẢN ÁNH KHÔNG HÀI LÒNG");
            khongHaiLongGrid.Children.Add(khongHaiLongHeader);

            var phanAnhCHLList = new StackLayout();
            phanAnhCHLList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("BindingContext.PhanAnhCHL", source: dashboardlst));
            Grid.SetRow(phanAnhCHLList, 1);
            // Items here use CreatePhanAnhCHLItemView, not the first section's item factory.
            BindableLayout.SetItemTemplate(phanAnhCHLList, new DataTemplate(CreatePhanAnhCHLItemView));
            khongHaiLongGrid.Children.Add(phanAnhCHLList);

            content.Children.Add(khongHaiLongGrid);

            // The frame wraps both sections, and the cell shows the frame.
            frame.Content = content;
            cell.View = frame;
            return cell;
        }

    }

}

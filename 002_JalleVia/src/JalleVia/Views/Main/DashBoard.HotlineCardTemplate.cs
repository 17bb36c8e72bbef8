/*
 * Builds the dashboard's hotline statistics card in code as a list cell. The cell is a styled
 * frame with two rows: a centered title, then an icon, a caption and a large total bound to the
 * row's Tong value. Tapping the frame runs the list's GoThongKeTinNong command and passes the
 * cell's own item as the parameter. Styles and colors come from GetStaticResource, which checks
 * the page resources before the application resources.
 */
using Plugin.Calendars;
using PushNotifyLocal;
using JalleVia.Messages;
using JalleVia.Model;
using JalleVia.Views.DanhBa;
using JalleVia.Views.ChiDaoDieuHanh;
using JalleVia.Views.GeneralModule;
using Prism.Commands;
using Prism.Navigation;

using Syncfusion.SfChart.XForms;
using Syncfusion.SfListView.XForms;
using Syncfusion.DataSource;
using Xamarin.Forms;
using Syncfusion.DataSource.Extensions;
using Acr.UserDialogs;
using System.Net.Http;
using System.Net.Http.Headers;
using FFImageLoading.Transformations;
using Prism.Events;
using JalleVia.Events;
using Xamarin.Forms.Shapes;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using JalleVia.Views.Modal;

namespace JalleVia.Views.Main
{
	public partial class DashBoard : ContentPage
    {
        private ViewCell CreateHotlineCell()
        {
            var frame = new Frame
            {
                Style = (Xamarin.Forms.Style)GetStaticResource("FrameDashboardModule")
            };

            var tap = new TapGestureRecognizer();
            // The binding source is dashboardlst, so this path resolves against the list's
            // BindingContext rather than the cell's row item. That lets every cell reach the one
            // command that sits outside its own data.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoThongKeTinNong", source: dashboardlst));
            // The "." path gives the tapped row's whole item to the command.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            var grid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 8, 0, 0)
            };
            // Both rows size to content. The title stays in the default row 0, and the stack goes
            // into row 1.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var titleLabel = new Label
            {
                Text = "ĐƯỜNG DÂY NÓNG LÃNH ĐẠO HUYỆN MẪU",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                Style = (Xamarin.Forms.Style)GetStaticResource("LabelTitleDashboardModule")
            };
            grid.Children.Add(titleLabel);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 10),
                Spacing = 0
            };
            Grid.SetRow(stack, 1);

            var icon = new Xamarin.Forms.Image
            {
                Source = "ic_ThongKe.png",
                WidthRequest = 40,
                HeightRequest = 40,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            };
            stack.Children.Add(icon);

            var processingLabel = new Label
            {
                Text = "Đang xử lý",
                VerticalOptions = LayoutOptions.Center
            };
            stack.Children.Add(processingLabel);

            var totalLabel = new Label();
            // For example, 12345.5 is shown as "12,345.5" and 1000 as "1,000", with separators
            // that follow the current culture.
            totalLabel.SetBinding(Label.TextProperty, new Binding("Tong", stringFormat: "{0:#,##0.###}"));
            totalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            totalLabel.FontSize = 46;
            totalLabel.FontAttributes = FontAttributes.Bold;
            totalLabel.TextColor = (Color)GetStaticResource("ColorPrimary");

            // When Tong is null, the formatted binding would leave the label blank, so this
            // trigger sets the text to "0" instead.
            var emptyTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Tong"),
                Value = null
            };
            emptyTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "0" });
            totalLabel.Triggers.Add(emptyTrigger);

            stack.Children.Add(totalLabel);
            grid.Children.Add(stack);

            frame.Content = grid;

            return new ViewCell { View = frame };
        }

        private object GetStaticResource(string key)
        {
            // The page dictionary is checked first, so a key defined on the page takes precedence
            // over the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // If the key is in neither dictionary, this indexer throws KeyNotFoundException.
            return Application.Current.Resources[key];
        }
    }
}

/*
 * Shows the details of one assignment record and builds, in code, the layout for each entry of its
 * processing history. The page receives a GiaoViecModel, makes it the binding context for its XAML
 * and hides the navigation bar. The nested template class produces one timeline row per history
 * item. A narrow left column holds a vertical line and a bullet. The right column lists bound
 * fields, plus an attachment section whose files are rendered by AttachFileTemplate. Styles,
 * colours and the icon font are read by key from the application-wide resources.
 */
using System;
using Acr.UserDialogs;
using JalleVia.Converters;
using JalleVia.CustomCell.Partial;
using JalleVia.CustomCell.QuanTriHeThong;
using JalleVia.Extensions;
using JalleVia.Model;
using JalleVia.Model.DuThao;
using JalleVia.Model.TienIch;
using JalleVia.Services;
using JalleVia.Services.Dashboard;
using JalleVia.Services.TienIch;
using JalleVia.Services.TienIch.TaskInfo;
using JalleVia.ViewModels.QuanTriHeThong;
using JalleVia.Views.Extensions;
using JalleVia.Views.TienIch;
using JalleVia.Views.TienIch.TaskInfo;
using Plugin.FilePicker;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_DetailView : ContentPage
    {
        GiaoViecService _Service = new GiaoViecService();
        private GiaoViecModel _data;
        public GiaoViec_DetailView(GiaoViecModel data)
        {
            InitializeComponent();
            // The model is kept and also set as BindingContext after InitializeComponent, so
            // bindings declared in the XAML resolve against this record.
            _data = data;
            this.BindingContext = _data;
            // Hides the bar even when the page is pushed onto a NavigationPage.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        private sealed partial class QuaTrinhTemplate
        {
            /// <summary>
            /// Looks the key up in the application resource dictionary. The callers cast the result
            /// directly, so a missing key or a value of the wrong type fails at template build
            /// time.
            /// </summary>
            private static object Resource(string key)
            {
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// The title span takes the shared bold style, and the caller's span follows it. That
            /// span keeps its own bindings and gets its data from the label's inherited binding
            /// context.
            /// </summary>
            private static Label BoldLabel(string title, Span valueSpan)
            {
                var formatted = new FormattedString();
                formatted.Spans.Add(new Span { Text = title, Style = (Style)Resource("SpanBold") });
                formatted.Spans.Add(valueSpan);
                return new Label { FormattedText = formatted };
            }

            /// <summary>
            /// Runs once per history item through a DataTemplate factory, so each call builds a
            /// fresh tree bound to that item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 10
                };
                // Column 0 is a fixed 30 units for the timeline line and bullet, and column 1
                // takes the remaining width for text.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // A 5-unit spacer row below the content lets the line extend past the text, so
                // lines of consecutive items meet.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

                var content = new StackLayout
                {
                    Spacing = 2,
                    Margin = new Thickness(10, 0)
                };
                Grid.SetColumn(content, 1);

                var noiDungSpan = new Span();
                noiDungSpan.SetBinding(Span.TextProperty, "NoiDung");
                content.Children.Add(BoldLabel("Nội dung: ", noiDungSpan));

                var nguoiChuyenSpan = new Span();
                nguoiChuyenSpan.SetBinding(Span.TextProperty, "NguoiChuyen");
                content.Children.Add(BoldLabel("Người chuyển: ", nguoiChuyenSpan));

                var nguoiNhanSpan = new Span();
                nguoiNhanSpan.SetBinding(Span.TextProperty, "NguoiNhan");
                content.Children.Add(BoldLabel("Người xử lý: ", nguoiNhanSpan));

                var ngayNhanSpan = new Span { TextColor = (Color)Resource("ColorBlue") };
                // Everything after the colon in the format is custom date format, including its
                // leading space, so the shown text starts with a space, then hours:minutes, then
                // day/month/year.
                ngayNhanSpan.SetBinding(Span.TextProperty, new Binding("NgayChuyen", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
                content.Children.Add(BoldLabel("Ngày nhận: ", ngayNhanSpan));

                var trangThaiSpan = new Span();
                trangThaiSpan.SetBinding(Span.TextProperty, "TenTrangThai");
                // Text and colour come from two different fields: the status name supplies the
                // words, and TinhTrangID is mapped to a colour by the converter.
                trangThaiSpan.SetBinding(Span.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
                content.Children.Add(BoldLabel("Tình Trạng: ", trangThaiSpan));

                var listQT = new StackLayout { StyleId = "listQT" };
                var nameScope = new NameScope();
                // Each item grid gets its own name scope, so registering "listQT" in every
                // generated row does not collide between rows.
                NameScope.SetNameScope(grid, nameScope);
                nameScope.RegisterName("listQT", listQT);
                // The whole attachment block, header included, is shown only while the item's
                // IsListFile is true.
                listQT.SetBinding(VisualElement.IsVisibleProperty, "IsListFile");

                var attachHeader = new Grid { Margin = new Thickness(0, 3) };
                attachHeader.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                attachHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                attachHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var attachIcon = new Label
                {
                    Text = "attach_file",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    FontSize = 18,
                    FontFamily = (string)Resource("MaterialIcons")
                };
                attachHeader.Children.Add(attachIcon);

                var attachTitle = new Label
                {
                    Text = "Tệp đính kèm:",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = (Color)Resource("ColorBlue")
                };
                Grid.SetColumn(attachTitle, 1);
                attachHeader.Children.Add(attachTitle);
                listQT.Children.Add(attachHeader);

                var attachList = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                // The item's attachFileEntrys collection feeds a nested bindable layout, and each
                // entry builds its own AttachFileTemplate tree.
                attachList.SetBinding(BindableLayout.ItemsSourceProperty, "attachFileEntrys");
                BindableLayout.SetItemTemplate(attachList, new DataTemplate(() => new AttachFileTemplate().LoadDataTemplate()));
                listQT.Children.Add(attachList);

                content.Children.Add(listQT);
                grid.Children.Add(content);

                var line = new BoxView
                {
                    BackgroundColor = Color.FromHex("#E4B6C3"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 3
                };
                // Spanning both rows makes the line run through the spacer row down to the next
                // item.
                Grid.SetRowSpan(line, 2);
                Grid.SetColumn(line, 0);
                grid.Children.Add(line);

                // Added after the line, so the bullet draws over it at the top of the left column.
                var bullet = new Image
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Source = ImageSource.FromFile("Bullet.png")
                };
                Grid.SetColumn(bullet, 0);
                grid.Children.Add(bullet);

                return grid;
            }
        }
    }
}

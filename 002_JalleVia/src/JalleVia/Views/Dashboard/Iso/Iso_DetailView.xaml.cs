/*
 * Builds a record-detail page in code with two tabs. Triggers show the detail panel when
 * LoaiChiTiet is "1" and the process list when it is "2", but only after loading finishes and data
 * exists.
 */
using Akavache;
using Acr.UserDialogs;
using JalleVia.Converters;
using JalleVia.CustomCell;
using JalleVia.CustomCell.Partial;
using JalleVia.Effects;
using JalleVia.Extensions;
using JalleVia.ViewModels.Dashboard.Iso;
using Realms;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_DetailView : ContentPage
    {
        public Iso_DetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copy commands bind through chiTiet's BindingContext because most field labels have their
        /// own context rebound to ChiTiet_Iso.
        /// </summary>
        private void InitializeComponent()
        {
            Style GetStyle(string key) => (Style)Application.Current.Resources[key];

            void SetCopyCommand(BindableObject target, string parameterPath)
            {
                target.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
                target.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding(parameterPath));
            }

            FormattedString CaptionText(string caption, string path)
            {
                var text = new FormattedString();
                text.Spans.Add(new Span { Text = caption, Style = GetStyle("SpanBold") });
                var value = new Span();
                value.SetBinding(Span.TextProperty, path);
                text.Spans.Add(value);
                return text;
            }

            MultiTrigger VisibleWhen(Type targetType, string loaiChiTiet)
            {
                var trigger = new MultiTrigger(targetType);
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = loaiChiTiet });
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                return trigger;
            }

            chiTiet = new StackLayout();
            listQuaTrinh = new ListView();

            Title = "Chi tiết hồ sơ";

            var homeItem = new ToolbarItem();
            homeItem.Icon = "ic_home_white_filled.png";
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var layout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(layout, true);

            var grid = new Grid();
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabs = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabs.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabs.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabs.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabs.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            grid.Children.Add(tabs);

            var noResult = new KhongCoKetQuaView();
            Grid.SetRow(noResult, 1);
            noResult.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(noResult);

            var activity = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activity, 1);
            activity.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activity.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            grid.Children.Add(activity);

            var chiTietFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                IsVisible = false,
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD"),
                Padding = new Thickness(0)
            };
            Grid.SetRow(chiTietFrame, 1);
            chiTietFrame.Triggers.Add(VisibleWhen(typeof(Frame), "1"));

            var soBienNhanLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            soBienNhanLabel.SetDynamicResource(Label.TextColorProperty, "ColorRed");
            soBienNhanLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            soBienNhanLabel.SetBinding(Label.TextProperty, "soBienNhan");
            soBienNhanLabel.Style = GetStyle("LabelBold");
            SetCopyCommand(soBienNhanLabel, "soBienNhan");
            soBienNhanLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(soBienNhanLabel);

            var thuTucLabel = new Label { Margin = new Thickness(10, 0) };
            thuTucLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            thuTucLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("tenLoaiHoSo", converter: new CheckNullConverter()));
            SetCopyCommand(thuTucLabel, "tenLoaiHoSo");
            thuTucLabel.FormattedText = CaptionText("Thủ tục: ", "tenLoaiHoSo");
            thuTucLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(thuTucLabel);

            var linhVucLabel = new Label { Margin = new Thickness(10, 0) };
            linhVucLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            linhVucLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("tenLinhVuc", converter: new CheckNullConverter()));
            linhVucLabel.SetBinding(Label.TextProperty, "tenLinhVuc");
            SetCopyCommand(linhVucLabel, "tenLinhVuc");
            linhVucLabel.FormattedText = CaptionText("Lĩnh vực: ", "tenLinhVuc");
            chiTiet.Children.Add(linhVucLabel);

            var nguoiGuiLabel = new Label { Margin = new Thickness(10, 0) };
            nguoiGuiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("tenNguoiGui", converter: new CheckNullConverter()));
            nguoiGuiLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            SetCopyCommand(nguoiGuiLabel, "tenNguoiGui");
            nguoiGuiLabel.Effects.Add(new TappedAndLongTappedEffect());
            nguoiGuiLabel.FormattedText = CaptionText("Họ tên: ", "tenNguoiGui");
            chiTiet.Children.Add(nguoiGuiLabel);

            var diaChiLabel = new Label { Margin = new Thickness(10, 0) };
            diaChiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("diaChiThuongTru", converter: new CheckNullConverter()));
            diaChiLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            SetCopyCommand(diaChiLabel, "diaChiThuongTru");
            diaChiLabel.Effects.Add(new TappedAndLongTappedEffect());
            diaChiLabel.FormattedText = CaptionText("Địa chỉ: ", "diaChiThuongTru");
            chiTiet.Children.Add(diaChiLabel);

            var datesGrid = new Grid();
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var ngayNhanHeader = new Label
            {
                Style = GetStyle("LabelBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày nhận"
            };
            datesGrid.Children.Add(ngayNhanHeader);

            var ngayHenTraHeader = new Label();
            Grid.SetColumn(ngayHenTraHeader, 1);
            ngayHenTraHeader.Style = GetStyle("LabelBold");
            ngayHenTraHeader.HorizontalOptions = LayoutOptions.Center;
            ngayHenTraHeader.Text = "Ngày hẹn trả";
            datesGrid.Children.Add(ngayHenTraHeader);

            var ngayNhanLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(ngayNhanLabel, 1);
            ngayNhanLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            ngayNhanLabel.SetBinding(Label.TextProperty, "ngayNhan");
            ngayNhanLabel.SetDynamicResource(Label.TextColorProperty, "ColorNgayNhan_ThongKe");
            SetCopyCommand(ngayNhanLabel, "ngayNhan");
            ngayNhanLabel.Effects.Add(new TappedAndLongTappedEffect());
            datesGrid.Children.Add(ngayNhanLabel);

            var ngayHenTraLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(ngayHenTraLabel, 1);
            Grid.SetRow(ngayHenTraLabel, 1);
            ngayHenTraLabel.SetDynamicResource(Label.TextColorProperty, "ColorHanXuLy_ThongKe");
            ngayHenTraLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            ngayHenTraLabel.SetBinding(Label.TextProperty, "ngayHenTra");
            SetCopyCommand(ngayHenTraLabel, "ngayHenTra");
            ngayHenTraLabel.Effects.Add(new TappedAndLongTappedEffect());
            datesGrid.Children.Add(ngayHenTraLabel);

            chiTiet.Children.Add(datesGrid);

            var tinhTrangFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0f,
                HeightRequest = 45d,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };

            var tinhTrangLabel = new Label { Margin = new Thickness(10, 0) };
            tinhTrangLabel.SetBinding(BindingContextProperty, "ChiTiet_Iso");
            tinhTrangLabel.Style = GetStyle("LabelBold");
            tinhTrangLabel.TextColor = Color.White;
            tinhTrangLabel.SetBinding(Label.TextProperty, "tinhTrang");
            tinhTrangLabel.HorizontalOptions = LayoutOptions.Start;
            tinhTrangLabel.VerticalOptions = LayoutOptions.Center;

            var tinhTrangText = new FormattedString();
            var nguoiXuLySpan = new Span();
            nguoiXuLySpan.SetBinding(Span.TextProperty, "nguoiXuLy");
            nguoiXuLySpan.TextColor = Color.White;
            nguoiXuLySpan.Style = GetStyle("SpanBold");
            tinhTrangText.Spans.Add(nguoiXuLySpan);
            var tinhTrangSpan = new Span();
            tinhTrangSpan.SetBinding(Span.TextProperty, new Binding("tinhTrang", stringFormat: " ({0} )"));
            tinhTrangSpan.TextColor = Color.White;
            tinhTrangText.Spans.Add(tinhTrangSpan);
            tinhTrangLabel.FormattedText = tinhTrangText;

            tinhTrangFrame.Content = tinhTrangLabel;
            chiTiet.Children.Add(tinhTrangFrame);

            chiTietFrame.Content = chiTiet;
            grid.Children.Add(chiTietFrame);

            listQuaTrinh.Margin = new Thickness(0);
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.IsVisible = false;
            listQuaTrinh.HasUnevenRows = true;
            listQuaTrinh.SeparatorVisibility = SeparatorVisibility.None;
            listQuaTrinh.SetBinding(ListView.ItemsSourceProperty, "ChiTiet_Iso.danhSachQuaTrinh");

            var quaTrinhTemplate = new DataTemplate();
            var quaTrinhCell = new StepItemTemplate
            {
                parentValues = new object[] { quaTrinhTemplate, listQuaTrinh, grid, layout, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)quaTrinhTemplate).LoadTemplate = quaTrinhCell.LoadDataTemplate;
            listQuaTrinh.ItemTemplate = quaTrinhTemplate;

            listQuaTrinh.Triggers.Add(VisibleWhen(typeof(ListView), "2"));
            grid.Children.Add(listQuaTrinh);

            layout.Children.Add(grid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            layout.Children.Add(modalCopy);

            Content = layout;
        }
    }
}

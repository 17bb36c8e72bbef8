/*
 * Builds the task-assignment detail page in code: a scrolling two-row grid with a tab header, then
 * an empty-state view, a loading spinner, a detail card and a progress list stacked in the second
 * row, plus a full-screen copy overlay above everything. Detail labels rebind their own context to
 * ChiTiet_GiaoViec, so their commands reach the page's view model through listGiaoViec's
 * BindingContext instead. The four StackLayout fields are created first because later helpers bind
 * against listGiaoViec.
 */
using System;
using JalleVia.Converters;
using JalleVia.CustomLayout;
using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.Effects;
using Xamarin.Forms;

namespace JalleVia.Views.Main.GiaoViec
{
    public partial class GiaoViec_Detail : ContentPage
    {
        /// <summary>
        /// The space after the colon belongs to the custom format, so each rendered date starts
        /// with a space.
        /// </summary>
        private const string DateFormat = "{0: HH:mm dd/MM/yyyy}";

        private void InitializeComponent()
        {
            listGiaoViec = new StackLayout { Spacing = 0 };
            fileGiaoViec = new StackLayout();
            fileBaoCao = new StackLayout();
            listQuaTrinh = new StackLayout();

            Title = "Chi tiết giao việc";

            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var scrollView = new ScrollView();
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabbedView = new TabbedView { Margin = new Thickness(0, 5, 0, 0) };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabbedView.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            contentGrid.Children.Add(tabbedView);

            var emptyView = new KhongCoKetQuaView();
            Grid.SetRow(emptyView, 1);
            emptyView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            contentGrid.Children.Add(emptyView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            contentGrid.Children.Add(activityView);

            var detailFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                IsVisible = false,
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD"),
                Style = (Style)FindStaticResource("BoxStyle"),
                Padding = new Thickness(0)
            };
            Grid.SetRow(detailFrame, 1);
            detailFrame.Triggers.Add(CreateLoaiChiTietTrigger(typeof(Frame), "1"));

            var chiTietLayout = new StackLayout { Padding = new Thickness(10, 0) };

            Label noiDungLabel = null;
            if (Device.RuntimePlatform == Device.Android)
            {
                noiDungLabel = CreateNoiDungLabel();
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                noiDungLabel = CreateNoiDungLabel();
                var xemThemTap = new TapGestureRecognizer();
                xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                noiDungLabel.GestureRecognizers.Add(xemThemTap);
            }
            chiTietLayout.Children.Add(noiDungLabel);

            var ngayGiaoSpan = CreateValueSpan("NgayGiaoViec", DateFormat);
            ngayGiaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var ngayGiaoLabel = CreateDetailLabel("Ngày giao: ", ngayGiaoSpan);
            ngayGiaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
            chiTietLayout.Children.Add(ngayGiaoLabel);

            chiTietLayout.Children.Add(CreateDetailLabel("Người giao: ", CreateValueSpan("TenNguoiGiaoViec")));

            chiTietLayout.Children.Add(CreateDetailLabel("Giao cho: ", CreateValueSpan("TenNguoiThucHien")));

            var hanXuLySpan = CreateValueSpan("HanXuLy", DateFormat);
            hanXuLySpan.TextColor = (Color)FindStaticResource("ColorRed");
            var hanXuLyLabel = CreateDetailLabel("Hạn xử lý: ", hanXuLySpan);
            hanXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
            chiTietLayout.Children.Add(hanXuLyLabel);

            var ngayBaoCaoSpan = CreateValueSpan("NgayBaoCao", DateFormat);
            ngayBaoCaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var ngayBaoCaoLabel = CreateDetailLabel("Ngày báo cáo: ", ngayBaoCaoSpan);
            ngayBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
            chiTietLayout.Children.Add(ngayBaoCaoLabel);

            var noiDungBaoCaoLabel = CreateDetailLabel("Nội dung báo cáo: ", CreateValueSpan("NoiDungBaoCao"));
            noiDungBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
            noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungBaoCao");
            noiDungBaoCaoLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietLayout.Children.Add(noiDungBaoCaoLabel);

            fileGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "ChiTiet_GiaoViec.IsListFile");
            fileGiaoViec.Children.Add(CreateFileHeader("Tệp giao việc"));
            var fileGiaoViecItems = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            fileGiaoViecItems.SetBinding(BindableLayout.ItemsSourceProperty, "ChiTiet_GiaoViec.attachFileEntrys");
            BindableLayout.SetItemTemplate(fileGiaoViecItems, new DataTemplate(new FileGiaoViecTemplate { root = this }.LoadDataTemplate));
            fileGiaoViec.Children.Add(fileGiaoViecItems);
            chiTietLayout.Children.Add(fileGiaoViec);

            fileBaoCao.SetBinding(VisualElement.IsVisibleProperty, "ChiTiet_GiaoViec.IsListFileBaoCao");
            fileBaoCao.Children.Add(CreateFileHeader("Tệp báo cáo"));
            var fileBaoCaoItems = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            fileBaoCaoItems.SetBinding(BindableLayout.ItemsSourceProperty, "ChiTiet_GiaoViec.attachFileBaoCao");
            BindableLayout.SetItemTemplate(fileBaoCaoItems, new DataTemplate(new FileBaoCaoTemplate { root = this }.LoadDataTemplate));
            fileBaoCao.Children.Add(fileBaoCaoItems);
            chiTietLayout.Children.Add(fileBaoCao);

            var duyetBaoCaoLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)FindStaticResource("LabelBold")
            };
            duyetBaoCaoLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_GiaoViec");
            duyetBaoCaoLabel.SetBinding(Label.TextProperty, "DuyetBaoCao");
            duyetBaoCaoLabel.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
            chiTietLayout.Children.Add(duyetBaoCaoLabel);

            listGiaoViec.Children.Add(chiTietLayout);

            var actionLayout = new StackLayout
            {
                Margin = new Thickness(0, 6, 10, 4),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            actionLayout.Children.Add(new Frame
            {
                HasShadow = false,
                HeightRequest = 35,
                WidthRequest = 80,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            });

            var traoDoiFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 6, 0, 4),
                CornerRadius = 5,
                BorderColor = Color.Gray,
                HeightRequest = 35,
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            };
            var traoDoiTap = new TapGestureRecognizer();
            traoDoiTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoChat", source: listGiaoViec));
            traoDoiFrame.GestureRecognizers.Add(traoDoiTap);
            traoDoiFrame.Content = new Label
            {
                Text = "Trao đổi",
                Style = (Style)FindStaticResource("LabelBold"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            actionLayout.Children.Add(traoDoiFrame);
            listGiaoViec.Children.Add(actionLayout);

            detailFrame.Content = listGiaoViec;
            contentGrid.Children.Add(detailFrame);

            listQuaTrinh.SetBinding(BindableLayout.ItemsSourceProperty, "QuyTrinhs");
            listQuaTrinh.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(listQuaTrinh, 1);
            listQuaTrinh.IsVisible = false;
            BindableLayout.SetItemTemplate(listQuaTrinh, new DataTemplate(new QuaTrinhTemplate { root = this }.LoadDataTemplate));
            listQuaTrinh.Triggers.Add(CreateLoaiChiTietTrigger(typeof(StackLayout), "2"));
            contentGrid.Children.Add(listQuaTrinh);

            scrollView.Content = contentGrid;
            rootLayout.Children.Add(scrollView);

            var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources; a key missing from both throws from
            // the application dictionary indexer.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static MultiTrigger CreateLoaiChiTietTrigger(Type targetType, string loaiChiTiet)
        {
            // The target stays hidden (both targets start with IsVisible false) unless the chosen
            // tab matches, loading has finished and data exists.
            var trigger = new MultiTrigger(targetType);
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = loaiChiTiet });
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        private Span CreateBoldSpan(string text)
        {
            return new Span
            {
                Text = text,
                Style = (Style)FindStaticResource("SpanBold")
            };
        }

        private static Span CreateValueSpan(string path, string stringFormat = null)
        {
            var span = new Span();
            // With no format the span shows the bound value's plain string form.
            span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
            return span;
        }

        private Label CreateDetailLabel(string title, Span valueSpan)
        {
            var label = new Label();
            // Value span paths resolve against ChiTiet_GiaoViec, e.g. "TenNguoiThucHien" reads
            // ChiTiet_GiaoViec.TenNguoiThucHien.
            label.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_GiaoViec");
            var formatted = new FormattedString();
            formatted.Spans.Add(CreateBoldSpan(title));
            formatted.Spans.Add(valueSpan);
            label.FormattedText = formatted;
            return label;
        }

        private Label CreateNoiDungLabel()
        {
            var label = new Label();
            label.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_GiaoViec");
            // The explicit source is needed because this label's own context is ChiTiet_GiaoViec,
            // which has no ClickOpenModalCopy.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");

            var formatted = new FormattedString();
            formatted.Spans.Add(CreateBoldSpan("Nội dung: "));
            // Shortened content followed by a blue "see more" span, both taken from the task
            // object.
            formatted.Spans.Add(CreateValueSpan("noiDungRutGon"));
            var xemThemSpan = CreateValueSpan("TextXemThem");
            xemThemSpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            formatted.Spans.Add(xemThemSpan);
            label.FormattedText = formatted;

            label.Effects.Add(new TappedAndLongTappedEffect());
            return label;
        }

        private Grid CreateFileHeader(string title)
        {
            var header = new Grid { Margin = new Thickness(0, 3) };
            header.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            // Fixed 14-unit column for the icon glyph; the title fills the remaining width.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Material Icons renders this text as the attachment glyph via a font ligature.
            header.Children.Add(new Label
            {
                Text = "attach_file",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                FontSize = 18,
                FontFamily = (string)FindStaticResource("MaterialIcons")
            });

            var titleLabel = new Label
            {
                Text = title,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)FindStaticResource("ColorBlue")
            };
            Grid.SetColumn(titleLabel, 1);
            header.Children.Add(titleLabel);

            return header;
        }
    }
}

/*
 * Builds the decision page in code: a collapsible report section, a decision form bound to
 * XuLyLapQuyetDinhTemp, photo attachments and buttons. A dimmed overlay and a detail pop-up, both
 * hidden and the pop-up at scale zero, sit above the content.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using FFImageLoading.Forms;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using QLXayDungModule.CommonsView;
using QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD;
using QLXayDungModule.Controls;
using QLXayDungModule.Models;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    public partial class LapQuyetDinhView : ContentPage
    {
        private ContentPage contentpage;
        /// <summary>
        /// The four detail labels start empty, with no bindings.
        /// </summary>
        private Label lblIconViPham, lblIconXuLy, lblSoQD, lblNgayQD, lblLoaiQD, lblNoiDung;
        private Frame viphamview, detailXuLy;
        private Grid xulyview;
        private StackLayout viewTapTin, listmedia, viewXuLyQD, stackContainFilter, listFileQD;
        private FlexLayout viewButton;

        /// <summary>
        /// listFileQD gets only an item template here, no items source.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;

            contentpage = this;
            Title = "Lập quyết định";

            Layout<View> rootLayout = new RelativeLayout();

            // Main content
            var mainStack = new StackLayout { Spacing = 0 };
            RelativeLayout.SetWidthConstraint(mainStack, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(mainStack, Constraint.RelativeToParent(parent => parent.Height));

            var scroll = new ScrollView();
            var contentStack = new StackLayout { Padding = new Thickness(5) };

            // Report information
            var viPhamFrame = new Frame
            {
                CornerRadius = 0,
                BorderColor = (Color)resources["MainXuLyVPXDColor"],
                Padding = new Thickness(0)
            };
            var viPhamStack = new StackLayout { Spacing = 0 };

            var viPhamHeader = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                AlignContent = FlexAlignContent.Center,
                Direction = FlexDirection.Row,
                Padding = new Thickness(5, 2),
                BackgroundColor = (Color)resources["MainXuLyVPXDColor"]
            };
            var viPhamTap = new TapGestureRecognizer();
            viPhamTap.Tapped += TitleThongTinViPham_Tapped;
            viPhamHeader.GestureRecognizers.Add(viPhamTap);
            viPhamHeader.Children.Add(new Label
            {
                Margin = new Thickness(0),
                Text = "Thông tin phản ánh",
                TextColor = Color.White,
                Style = (Style)resources["LabelTitleQLXayDung"]
            });
            lblIconViPham = new Label
            {
                FontFamily = (string)resources["MaterialIcons"],
                Text = "\uE148",
                TextColor = Color.White,
                FontSize = 28
            };
            viPhamHeader.Children.Add(lblIconViPham);
            viPhamStack.Children.Add(viPhamHeader);

            viphamview = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 0,
                Padding = new Thickness(0),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD")
            };
            var chiTiet = new ChiTietPhanAnhVPXD { Margin = new Thickness(1) };
            chiTiet.SetBinding(ChiTietPhanAnhVPXD.ItemVPTTSourceProperty, new Binding("ChiTietViPham"));
            chiTiet.SetBinding(ChiTietPhanAnhVPXD.XemTapTinTappedProperty, new Binding("XemTapTinCommand"));
            chiTiet.SetBinding(ChiTietPhanAnhVPXD.XemTapTinAlfrescoTappedProperty, new Binding("XemTapTinAlfrescoCommand"));
            viphamview.Content = chiTiet;
            viPhamStack.Children.Add(viphamview);
            viPhamFrame.Content = viPhamStack;
            contentStack.Children.Add(viPhamFrame);

            // Processing information
            var xuLyFrame = new Frame
            {
                CornerRadius = 0,
                BorderColor = (Color)resources["MainXuLyVPXDColor"],
                Padding = new Thickness(1)
            };
            var xuLyStack = new StackLayout { Spacing = 2 };

            var xuLyHeader = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                AlignContent = FlexAlignContent.Center,
                Direction = FlexDirection.Row,
                Padding = new Thickness(5, 2),
                BackgroundColor = (Color)resources["MainXuLyVPXDColor"]
            };
            var xuLyTap = new TapGestureRecognizer();
            xuLyTap.Tapped += TitleThongTinXuLy_Tapped;
            xuLyHeader.GestureRecognizers.Add(xuLyTap);
            xuLyHeader.Children.Add(new Label
            {
                Margin = new Thickness(0),
                Text = "Thông tin xử lý",
                TextColor = Color.White,
                Style = (Style)resources["LabelTitleQLXayDung"]
            });
            lblIconXuLy = new Label
            {
                FontFamily = (string)resources["MaterialIcons"],
                Text = "\uE148",
                TextColor = Color.White,
                FontSize = 28
            };
            xuLyHeader.Children.Add(lblIconXuLy);
            xuLyStack.Children.Add(xuLyHeader);
            xuLyStack.Children.Add(new BoxView { HeightRequest = 5 });

            xulyview = new Grid { Padding = new Thickness(5, 0) };
            xulyview.SetBinding(BindableObject.BindingContextProperty, new Binding("XuLyLapQuyetDinhTemp"));
            xulyview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
            xulyview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
            xulyview.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < 5; i++)
            {
                xulyview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var loaiQuyetDinhPicker = new PickerInsideFrame();
            Grid.SetRow(loaiQuyetDinhPicker, 0);
            Grid.SetColumnSpan(loaiQuyetDinhPicker, 3);
            loaiQuyetDinhPicker.SetValue(PickerInsideFrame.PlaceholderProperty, "Chọn loại quyết định");
            loaiQuyetDinhPicker.SetBinding(PickerInsideFrame.ItemsProperty, new Binding("BindingContext.DM_LoaiQuyetDinhs", source: this));
            loaiQuyetDinhPicker.ItemDisplay = new Binding("TenLoaiQuyetDinh");
            loaiQuyetDinhPicker.SetBinding(PickerInsideFrame.SelectedItemProperty, new Binding("LoaiQuyetDinh"));
            xulyview.Children.Add(loaiQuyetDinhPicker);

            var soQuyetDinhLabel = new Label { Text = "Số quyết định" };
            Grid.SetRow(soQuyetDinhLabel, 1);
            Grid.SetColumnSpan(soQuyetDinhLabel, 2);
            xulyview.Children.Add(soQuyetDinhLabel);

            var ngayQuyetDinhLabel = new Label { Text = "Ngày quyết định" };
            Grid.SetRow(ngayQuyetDinhLabel, 1);
            Grid.SetColumn(ngayQuyetDinhLabel, 2);
            xulyview.Children.Add(ngayQuyetDinhLabel);

            var soEntry = new EntryInsideFrame();
            Grid.SetRow(soEntry, 2);
            Grid.SetColumn(soEntry, 0);
            soEntry.SetValue(EntryInsideFrame.PlaceholderProperty, "Số");
            soEntry.SetBinding(EntryInsideFrame.TextProperty, new Binding("SoQuyetDinh"));
            soEntry.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
            xulyview.Children.Add(soEntry);

            var kiHieuEntry = new EntryInsideFrame();
            Grid.SetRow(kiHieuEntry, 2);
            Grid.SetColumn(kiHieuEntry, 1);
            kiHieuEntry.SetValue(EntryInsideFrame.PlaceholderProperty, "Kí hiệu");
            kiHieuEntry.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Text);
            kiHieuEntry.SetBinding(EntryInsideFrame.TextProperty, new Binding("SufixSoQuyetDinh"));
            xulyview.Children.Add(kiHieuEntry);

            var ngayXuLyPicker = new DatePickerInsideFrame();
            Grid.SetRow(ngayXuLyPicker, 2);
            Grid.SetColumn(ngayXuLyPicker, 2);
            ngayXuLyPicker.SetBinding(DatePickerInsideFrame.DateProperty, new Binding("NgayXuLy"));
            xulyview.Children.Add(ngayXuLyPicker);

            var noiDungEditor = new EditorInsideFrame { HeightRequest = 80 };
            Grid.SetRow(noiDungEditor, 3);
            Grid.SetColumnSpan(noiDungEditor, 3);
            noiDungEditor.SetValue(EditorInsideFrame.PlaceholderProperty, "Nội dung");
            noiDungEditor.SetBinding(EditorInsideFrame.TextProperty, new Binding("NoiDungXuLy"));
            xulyview.Children.Add(noiDungEditor);

            xuLyStack.Children.Add(xulyview);

            // Attachments
            viewTapTin = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.Transparent
            };
            var chonTapTin = new TappedViewAnimation { HeightRequest = 25 };
            chonTapTin.SetBinding(TappedViewAnimation.CommandProperty, new Binding("ChonTapTinCommand"));
            var chonTapTinGrid = new Grid { ColumnSpacing = 1 };
            chonTapTinGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            chonTapTinGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            chonTapTinGrid.Children.Add(new Label
            {
                FontSize = 20,
                Text = "\uE3B0",
                FontFamily = (string)resources["MaterialIcons"]
            });
            var dinhKemLabel = new Label
            {
                Text = "Đính kèm ảnh chụp",
                FontSize = 16,
                TextDecorations = TextDecorations.Underline
            };
            Grid.SetColumn(dinhKemLabel, 1);
            chonTapTinGrid.Children.Add(dinhKemLabel);
            chonTapTin.Content = chonTapTinGrid;
            viewTapTin.Children.Add(chonTapTin);

            listmedia = new StackLayout { Spacing = 4 };
            listmedia.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("DanhSachMedia"));
            BindableLayout.SetItemTemplate(listmedia, CreateMediaItemTemplate());
            viewTapTin.Children.Add(listmedia);
            xuLyStack.Children.Add(viewTapTin);

            // Buttons
            viewButton = new FlexLayout
            {
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.End
            };

            var huyButton = new Button
            {
                Margin = new Thickness(5, 0),
                Text = "Hủy",
                WidthRequest = 100,
                HeightRequest = 40,
                Padding = new Thickness(2),
                BackgroundColor = (Color)resources["ColorBlue"],
                TextColor = Color.White
            };
            huyButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSuaXuLyQD"));
            huyButton.SetBinding(Button.CommandProperty, new Binding("HuyXuLyQDCommand"));
            viewButton.Children.Add(huyButton);

            var luuButton = new Button
            {
                Margin = new Thickness(5, 0),
                Text = "Lưu",
                WidthRequest = 100,
                HeightRequest = 40,
                Padding = new Thickness(2),
                BackgroundColor = (Color)resources["ColorBlue"],
                TextColor = Color.White
            };
            luuButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSuaXuLyQD"));
            luuButton.SetBinding(Button.CommandProperty, new Binding("CapNhatXuLyQDCommand"));
            viewButton.Children.Add(luuButton);

            var themButton = new Button
            {
                Margin = new Thickness(5),
                Text = "Thêm quyết định",
                WidthRequest = 100,
                HeightRequest = 40,
                FontSize = 14,
                Padding = new Thickness(2),
                BackgroundColor = (Color)resources["ColorBlue"],
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            themButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSuaXuLyQD", converter: (IValueConverter)resources["daoNguocBool"]));
            themButton.SetBinding(Button.CommandProperty, new Binding("CapNhatXuLyQDCommand"));
            viewButton.Children.Add(themButton);
            xuLyStack.Children.Add(viewButton);

            // Existing decisions
            viewXuLyQD = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 2
            };
            viewXuLyQD.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("XuLyLapQuyetDinhs"));
            xuLyStack.Children.Add(viewXuLyQD);

            xuLyFrame.Content = xuLyStack;
            contentStack.Children.Add(xuLyFrame);
            scroll.Content = contentStack;
            mainStack.Children.Add(scroll);

            var capNhatButton = new Button
            {
                Text = "Cập nhật",
                HeightRequest = 45,
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)resources["ColorGreen"],
                TextColor = Color.White
            };
            capNhatButton.SetBinding(Button.CommandProperty, new Binding("SubmitCommand"));
            mainStack.Children.Add(capNhatButton);
            rootLayout.Children.Add(mainStack);

            // Overlay
            stackContainFilter = new StackLayout { IsVisible = false };
            RelativeLayout.SetWidthConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Height));
            stackContainFilter.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorTransparentBlack");
            var overlayTap = new TapGestureRecognizer();
            overlayTap.Tapped += TappedCloseXuLy_TappedView;
            stackContainFilter.GestureRecognizers.Add(overlayTap);
            rootLayout.Children.Add(stackContainFilter);

            // Decision detail pop-up
            detailXuLy = new Frame
            {
                Scale = 0,
                IsVisible = false,
                HeightRequest = 230,
                BorderColor = Color.FromRgba(38, 104, 59, 89),
                Padding = new Thickness(5)
            };
            RelativeLayout.SetXConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Width * 0 + 5));
            RelativeLayout.SetYConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Height * 0.05));
            RelativeLayout.SetWidthConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Width - 10));
            RelativeLayout.SetHeightConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Height * 0.8));
            if (Device.RuntimePlatform == Device.iOS)
            {
                detailXuLy.HasShadow = false;
            }

            var detailScroll = new ScrollView();
            var detailStack = new StackLayout { Spacing = 0 };

            var detailHeader = new StackLayout
            {
                Spacing = 5,
                HeightRequest = 35,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };
            detailHeader.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)resources["LabelTitleQLXayDung"],
                Text = "Thông tin quyết định"
            });
            var closeButton = new Button
            {
                Text = "\uE5CD",
                FontFamily = (string)resources["MaterialIcons"],
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                FontSize = 20,
                Padding = new Thickness(0),
                WidthRequest = 25,
                HeightRequest = 25,
                BorderColor = Color.Gray,
                TextColor = Color.Gray,
                BorderWidth = 1
            };
            closeButton.Clicked += TappedCloseXuLy_TappedView;
            detailHeader.Children.Add(closeButton);
            detailStack.Children.Add(detailHeader);

            lblSoQD = new Label();
            lblNgayQD = new Label();
            lblLoaiQD = new Label();
            lblNoiDung = new Label();
            detailStack.Children.Add(lblSoQD);
            detailStack.Children.Add(lblNgayQD);
            detailStack.Children.Add(lblLoaiQD);
            detailStack.Children.Add(lblNoiDung);

            listFileQD = new StackLayout { Spacing = 4 };
            BindableLayout.SetItemTemplate(listFileQD, new DataTemplate(new FileQuyetDinhTemplate { root = this }.LoadDataTemplate));
            detailStack.Children.Add(listFileQD);

            detailScroll.Content = detailStack;
            detailXuLy.Content = detailScroll;
            rootLayout.Children.Add(detailXuLy);

            Content = rootLayout;
        }
    }
}

/*
 * Builds a violation-statistics dashboard page in code, with one section per unit and one per
 * violation type. Each value is bound by property name to a binding context set elsewhere.
 * "IsLoadingInit" switches between the activity view and the content, and each section's data flag
 * switches between its empty view and its list. Shared helpers build the five-column totals layout
 * and look up application resources.
 */
using JalleVia.Converters;
using JalleVia.Extensions;
using JalleVia.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_MainView : ContentPage
    {
        /// <summary>
        /// Registered by name in the page's NameScope; its item template receives this page as
        /// root.
        /// </summary>
        private StackLayout listDonVi;
        private StackLayout listLoaiVP;

        public VPTT_MainView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs once the page is on the navigation stack, so when chart permission is "N" the page
            // is popped back to the navigation root. The pop is not awaited.
            SystemPermissionAllowed();
        }
        private void SystemPermissionAllowed()
        {
            if (Functions.Additional_Functions[AdditionalFunDefined.MobileChartAllowed.ToString()] == "N")
            {
                Navigation.PopToRootAsync();
            }
        }

        private void InitializeComponent()
        {
            Title = "Thống kê vi phạm";
            BackgroundColor = GetResource<Color>("BackgroundDashboard");

            var refreshItem = new ToolbarItem { Icon = "ic_refresh_white.png" };
            refreshItem.SetBinding(MenuItem.CommandProperty, "CapNhatCommand");
            ToolbarItems.Add(refreshItem);

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var thoiGianView = new ThoiGianCapNhatView();
            thoiGianView.SetBinding(ThoiGianCapNhatView.ThoiGianProperty, "NgayCapNhat");
            mainGrid.Children.Add(thoiGianView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(activityView);

            var contentStack = new StackLayout();
            Grid.SetRow(contentStack, 1);
            contentStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingInit", converter: new DaoNguocBoolConverter()));

            // Statistics by unit
            var donViFrame = new Frame
            {
                Margin = new Thickness(8, 0, 8, 20),
                Padding = new Thickness(0),
                CornerRadius = 0,
                HasShadow = false
            };
            var donViGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(65) },
                    new ColumnDefinition { Width = new GridLength(65) }
                }
            };

            var donViHeader = new HeaderListView { TitleName = "THỐNG KÊ THEO ĐƠN VỊ" };
            Grid.SetColumnSpan(donViHeader, 3);
            donViHeader.SetValue(HeaderListView.ConHanProperty, "Còn hạn");
            donViHeader.SetValue(HeaderListView.QuaHanProperty, "Quá hạn");
            donViGrid.Children.Add(donViHeader);

            var donViEmpty = new KhongCoKetQuaView { BackgroundColor = Color.White };
            Grid.SetRow(donViEmpty, 1);
            Grid.SetColumnSpan(donViEmpty, 3);
            donViEmpty.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData_DonVi", converter: new DaoNguocBoolConverter()));
            donViGrid.Children.Add(donViEmpty);

            var donViContent = new StackLayout { Spacing = 0 };
            Grid.SetRow(donViContent, 1);
            Grid.SetColumnSpan(donViContent, 3);
            donViContent.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData_DonVi");

            listDonVi = new StackLayout { StyleId = "listDonVi", BackgroundColor = Color.White };
            INameScope names = new NameScope();
            NameScope.SetNameScope(this, names);
            names.RegisterName("listDonVi", listDonVi);
            listDonVi.SetBinding(BindableLayout.ItemsSourceProperty, "ThongKeVPTT_DonVi");
            BindableLayout.SetItemTemplate(listDonVi, new DataTemplate(new DonViTemplate { root = this }.LoadDataTemplate));
            donViContent.Children.Add(listDonVi);

            var donViTongStack = new StackLayout { BackgroundColor = Color.White };
            var donViTong = new TongView();
            donViTong.SetBinding(TongView.QuaHanProperty, "QuaHanTong_DonVi");
            donViTong.SetBinding(TongView.ConHanProperty, "ConHanTong_DonVi");
            donViTongStack.Children.Add(donViTong);
            donViContent.Children.Add(donViTongStack);

            donViGrid.Children.Add(donViContent);
            donViFrame.Content = donViGrid;
            contentStack.Children.Add(donViFrame);

            // Statistics by violation type
            var loaiVPFrame = new Frame
            {
                Margin = new Thickness(8, 0, 8, 30),
                Padding = new Thickness(0),
                HasShadow = false
            };
            var loaiVPGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var loaiVPHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                BackgroundColor = GetResource<Color>("ColorSecondary")
            };
            loaiVPHeader.Children.Add(new Image
            {
                Source = "ic_activity_white.png",
                WidthRequest = 24,
                HeightRequest = 24,
                Margin = new Thickness(10, 0, 0, 0)
            });
            loaiVPHeader.Children.Add(new Label
            {
                Margin = new Thickness(8),
                Text = "THỐNG KÊ THEO LOẠI VI PHẠM",
                TextColor = GetResource<Color>("ColorTertiary")
            });
            loaiVPGrid.Children.Add(loaiVPHeader);

            var loaiVPEmpty = new KhongCoKetQuaView();
            Grid.SetRow(loaiVPEmpty, 1);
            loaiVPEmpty.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData_LoaiVP", converter: new DaoNguocBoolConverter()));
            loaiVPGrid.Children.Add(loaiVPEmpty);

            var loaiVPContent = new StackLayout();
            loaiVPContent.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData_LoaiVP");
            Grid.SetRow(loaiVPContent, 1);

            var loaiVPColumns = new Grid
            {
                Padding = new Thickness(3),
                ColumnDefinitions = CreateTotalColumns()
            };
            var bienBanLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "Biên bản",
                Style = GetResource<Style>("LabelNormal"),
                FontSize = 12
            };
            Grid.SetColumn(bienBanLabel, 1);
            Grid.SetColumnSpan(bienBanLabel, 2);
            loaiVPColumns.Children.Add(bienBanLabel);

            var quyetDinhLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Text = "Quyết định",
                Style = GetResource<Style>("LabelNormal"),
                FontSize = 12
            };
            Grid.SetColumn(quyetDinhLabel, 3);
            Grid.SetColumnSpan(quyetDinhLabel, 2);
            loaiVPColumns.Children.Add(quyetDinhLabel);
            loaiVPContent.Children.Add(loaiVPColumns);

            listLoaiVP = new StackLayout { StyleId = "listLoaiVP" };
            listLoaiVP.SetBinding(BindableLayout.ItemsSourceProperty, "ThongKeVPTT_LoaiViPham");
            BindableLayout.SetItemTemplate(listLoaiVP, new DataTemplate(new LoaiVPTemplate { root = this }.LoadDataTemplate));
            loaiVPContent.Children.Add(listLoaiVP);

            var loaiVPTong = new Grid
            {
                Padding = new Thickness(8),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
                ColumnDefinitions = CreateTotalColumns()
            };
            loaiVPTong.Children.Add(new Label
            {
                Text = "Tổng cộng",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResource<Color>("ColorRed")
            });
            loaiVPTong.Children.Add(CreateTotalLabel(1, "ConHanTong_LoaiVP_BB", "ColorBlue"));
            loaiVPTong.Children.Add(CreateTotalLabel(2, "QuaHanTong_LoaiVP_BB", "ColorRed"));
            loaiVPTong.Children.Add(CreateTotalLabel(3, "ConHanTong_LoaiVP_QD", "ColorBlue"));
            loaiVPTong.Children.Add(CreateTotalLabel(4, "QuaHanTong_LoaiVP_QD", "ColorRed"));
            loaiVPContent.Children.Add(loaiVPTong);

            loaiVPGrid.Children.Add(loaiVPContent);
            loaiVPFrame.Content = loaiVPGrid;
            contentStack.Children.Add(loaiVPFrame);

            mainGrid.Children.Add(contentStack);
            Content = new ScrollView { Content = mainGrid };
        }

        /// <summary>
        /// A star column for the caption, then four 40-unit columns: remaining and overdue counts
        /// for Biên bản (1–2), then for Quyết định (3–4).
        /// </summary>
        private static ColumnDefinitionCollection CreateTotalColumns()
        {
            return new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(40) },
                new ColumnDefinition { Width = new GridLength(40) },
                new ColumnDefinition { Width = new GridLength(40) },
                new ColumnDefinition { Width = new GridLength(40) }
            };
        }

        /// <summary>
        /// Example: column 2, "QuaHanTong_LoaiVP_BB", "ColorRed" gives a right-aligned label in
        /// column 2 showing that total.
        /// </summary>
        private static Label CreateTotalLabel(int column, string path, string colorKey)
        {
            var label = new Label
            {
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.Center,
                FontSize = GetResource<double>("SizeTitle_DB"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            // A dynamic resource, unlike the one-time lookups of GetResource, so the text colour
            // follows later changes to that resource key.
            label.SetDynamicResource(Label.TextColorProperty, colorKey);
            return label;
        }

        private static T GetResource<T>(string key)
        {
            // The key has no fallback, and the result is cast directly to T.
            return (T)Application.Current.Resources[key];
        }
    }
}

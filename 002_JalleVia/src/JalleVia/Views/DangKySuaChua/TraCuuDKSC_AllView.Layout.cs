/*
 * Builds this page's whole layout in code: tabs, search, hidden advanced filters, an infinitely
 * scrolling list or shimmer placeholder, and two full-screen modals, all bound to the binding
 * context.
 */
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout;
using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.CustomLayout.Shimmer;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.Views.Modal;
using Xamarin.Forms;

namespace JalleVia.Views.DangKySuaChua
{
    public partial class TraCuuDKSC_AllView : ContentPage
    {
        public TraCuuDKSC_AllView()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so it never pops this page.
            return true;
        }

        /// <summary>
        /// Modals are added to the absolute layout after the main grid, so they draw over it when
        /// shown.
        /// </summary>
        private void InitializeComponent()
        {
            var rootLayout = new AbsoluteLayout();

            Title = "DANH SÁCH ĐĂNG KÝ SỬA CHỮA";

            var refreshItem = new ToolbarItem();
            refreshItem.SetValue(MenuItem.IconProperty, (FileImageSource)"ic_refresh_white.png");
            refreshItem.SetBinding(MenuItem.CommandProperty, new Binding("GoCapNhat"));
            ToolbarItems.Add(refreshItem);

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.Style = (Style)Application.Current.Resources["GridVPTTList"];
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var tabbed = new Tabbed_DKSCView { HorizontalOptions = LayoutOptions.FillAndExpand };
            tabbed.SetBinding(Tabbed_DKSCView.TextTap1Property, new Binding("tab1"));
            tabbed.SetBinding(Tabbed_DKSCView.TextTap2Property, new Binding("tab2"));
            tabbed.SetBinding(Tabbed_DKSCView.TextTap3Property, new Binding("tab3"));
            tabbed.SetBinding(Tabbed_DKSCView.TappedCommandProperty, new Binding("ChonLoaiChiTiet"));
            tabbed.SetBinding(Tabbed_DKSCView.TapActiveProperty, new Binding("LoaiChiTiet"));
            mainGrid.Children.Add(tabbed);

            var timKiem = new TimKiem_InputView { HeightRequest = 55 };
            Grid.SetRow(timKiem, 1);
            timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, new Binding("TimKiemCommand"));
            mainGrid.Children.Add(timKiem);

            var searchGrid = new Grid();
            Grid.SetRow(searchGrid, 2);
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var toggleGrid = new Grid();
            toggleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            toggleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var toggleLabel = new Label { Text = "TÌM KIẾM NÂNG CAO" };
            Grid.SetColumn(toggleLabel, 0);
            toggleGrid.Children.Add(toggleLabel);
            var toggleSwitch = new Switch { HorizontalOptions = LayoutOptions.End };
            Grid.SetColumn(toggleSwitch, 1);
            toggleSwitch.Toggled += TKNC_Toggled;
            toggleGrid.Children.Add(toggleSwitch);
            searchGrid.Children.Add(toggleGrid);

            tknc = new StackLayout { IsVisible = false };
            Grid.SetRow(tknc, 1);

            PhuongPicker = new Picker();
            PhuongPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("DmPhuongs"));
            PhuongPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            PhuongPicker.Title = "Chọn Phường";
            PhuongPicker.ItemDisplayBinding = new Binding("TenPhuong");
            PhuongPicker.SetBinding(Picker.SelectedItemProperty, new Binding("PhuongItem", BindingMode.TwoWay));
            tknc.Children.Add(PhuongPicker);

            DuongPicker = new Picker();
            DuongPicker.SetBinding(VisualElement.IsVisibleProperty, new Binding("DmDuongs", converter: new CheckNullObjConverter()));
            DuongPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("DmDuongs"));
            DuongPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
            DuongPicker.Title = "Chọn Đường";
            DuongPicker.ItemDisplayBinding = new Binding("TenDuong");
            DuongPicker.SetBinding(Picker.SelectedItemProperty, new Binding("DuongItem", BindingMode.TwoWay));
            tknc.Children.Add(DuongPicker);

            var dateGrid = new Grid();
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            tungay = new DatePickerBorderlessCustom();
            tungay.SetValue(DatePickerBorderlessCustom.IsBorderProperty, true);
            tungay.HeightRequest = 35;
            tungay.SetValue(DatePickerBorderlessCustom.ImageProperty, "clock");
            tungay.HorizontalOptions = LayoutOptions.FillAndExpand;
            tungay.SetBinding(DatePicker.DateProperty, new Binding("TuNgay"));
            dateGrid.Children.Add(tungay);

            denngay = new DatePickerBorderlessCustom();
            denngay.SetValue(DatePickerBorderlessCustom.IsBorderProperty, true);
            denngay.HeightRequest = 35;
            Grid.SetColumn(denngay, 1);
            denngay.SetValue(DatePickerBorderlessCustom.ImageProperty, "clock");
            denngay.HorizontalOptions = LayoutOptions.FillAndExpand;
            denngay.SetBinding(DatePicker.DateProperty, new Binding("DenNgay"));
            dateGrid.Children.Add(denngay);

            tknc.Children.Add(dateGrid);
            searchGrid.Children.Add(tknc);
            mainGrid.Children.Add(searchGrid);

            var listGrid = new Grid();
            Grid.SetRow(listGrid, 3);
            listGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadShimmer", converter: new DaoNguocBoolConverter()));

            var noResult = new KhongCoKetQuaView();
            noResult.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            listGrid.Children.Add(noResult);

            listDKSC = new ListView(ListViewCachingStrategy.RecycleElement);
            listDKSC.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("DSDaGui"));
            listDKSC.HasUnevenRows = true;
            listDKSC.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData"));
            listDKSC.SeparatorVisibility = SeparatorVisibility.None;
            listDKSC.SelectionMode = ListViewSelectionMode.None;
            listDKSC.Behaviors.Add(new InfiniteScrollBehavior());

            var templateLoader = new ItemTemplateLoader();
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, listDKSC, listGrid, mainGrid, rootLayout, this };
            templateLoader.root = this;
            listDKSC.ItemTemplate = itemTemplate;
            listGrid.Children.Add(listDKSC);
            mainGrid.Children.Add(listGrid);

            var shimmer = new Layout_ListMain();
            shimmer.SetBinding(ShimmerLayout.IsBusyProperty, new Binding("IsLoadShimmer"));
            Grid.SetRow(shimmer, 3);
            shimmer.VerticalOptions = LayoutOptions.FillAndExpand;
            shimmer.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadShimmer"));
            mainGrid.Children.Add(shimmer);

            var loading = new Activity_ListView();
            Grid.SetRow(loading, 4);
            loading.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            mainGrid.Children.Add(loading);

            rootLayout.Children.Add(mainGrid);

            var modalTacVu = new ModalTacVu_DKSCView();
            modalTacVu.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsModalOption"));
            AbsoluteLayout.SetLayoutBounds(modalTacVu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalTacVu, AbsoluteLayoutFlags.All);
            modalTacVu.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var modalTacVuTap = new TapGestureRecognizer();
            modalTacVuTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalTacVu.GestureRecognizers.Add(modalTacVuTap);
            rootLayout.Children.Add(modalTacVu);

            var modalCopy = new ModalCoppyTextDashBoardView();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsModalCopy"));
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var modalCopyTap = new TapGestureRecognizer();
            modalCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(modalCopyTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}

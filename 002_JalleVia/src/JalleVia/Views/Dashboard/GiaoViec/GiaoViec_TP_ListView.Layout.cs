/*
 * Builds the tabbed task list page in code and refreshes it when the page appears. Above the main
 * grid, insertion order stacks the copy overlay, then the action overlay, a gray backdrop and, on
 * top, a return-reason dialog whose close and return taps send "close" or "tuchoi" to
 * PopupCommand.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.ListItemTemplate;
using JalleVia.CustomCell.Partial;
using JalleVia.CustomRenderers;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using JalleVia.ViewModels.Dashboard.GiaoViec;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_TP_ListView : ContentPage
    {
        /// <summary>
        /// LoadGiaoViecTemplate reads this each time a row is built, so it must be assigned before
        /// the list creates rows.
        /// </summary>
        private ListView listGiaoViec;
        private CustomEditor TextNoiDung;

        /// <summary>The task row, with the buttons of the current tab (tasks given or tasks to do).</summary>
        private object LoadGiaoViecTemplate() => new ItemTemplateLoader { root = this, parentValues = new object[] { listGiaoViec }, kind = "TP", attachmentTemplate = CreateTapTinDinhKemTemplate() }.LoadDataTemplate();

        /// <summary>
        /// The dialog frame sits at vertical proportion 0.5 with a fixed 250-unit height, and its
        /// width spans the page.
        /// </summary>
        private void InitializeComponent()
        {
            Title = $"Danh sách giao việc";

            ToolbarItem _btnSearch = new ToolbarItem();
            _btnSearch.SetBinding(MenuItem.CommandProperty, new Binding("GoCapNhat"));
            _btnSearch.IconImageSource = ImageSource.FromFile("ic_refresh_white.png");
            ToolbarItems.Add(_btnSearch);

            AbsoluteLayout _root = new AbsoluteLayout();

            Grid _grid = new Grid();
            AbsoluteLayout.SetLayoutFlags(_grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_grid, new Rectangle(0, 0, 1, 1));
            _grid.RowSpacing = 0;
            _grid.Style = (Style)Application.Current.Resources["GridVPTT"];
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            TabbedView _tabbed = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            _tabbed.SetBinding(TabbedView.TextTap1Property, "TapName");
            _tabbed.SetBinding(TabbedView.TextTap2Property, "TapName_1");
            _tabbed.SetBinding(TabbedView.TappedCommandProperty, "ChonTap");
            _tabbed.SetBinding(TabbedView.TapActiveProperty, "LoaiTap");
            _grid.Children.Add(_tabbed);

            TimKiem_InputView _timKiem = new TimKiem_InputView { HeightRequest = 55 };
            Grid.SetRow(_timKiem, 1);
            _timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            _grid.Children.Add(_timKiem);

            KhongCoKetQuaView _khongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(_khongCoKetQua, 2);
            _khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            _grid.Children.Add(_khongCoKetQua);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement);
            listGiaoViec.SetBinding(ListView.ItemsSourceProperty, "ListData");
            listGiaoViec.HasUnevenRows = true;
            Grid.SetRow(listGiaoViec, 3);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            listGiaoViec.SeparatorVisibility = SeparatorVisibility.None;
            listGiaoViec.SelectionMode = ListViewSelectionMode.None;
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            listGiaoViec.ItemTemplate = new DataTemplate(LoadGiaoViecTemplate);
            _grid.Children.Add(listGiaoViec);

            ActivityView _activity = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(_activity, 3);
            _activity.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            _activity.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            _grid.Children.Add(_activity);

            Activity_ListView _activityList = new Activity_ListView();
            Grid.SetRow(_activityList, 4);
            _activityList.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            _grid.Children.Add(_activityList);

            _root.Children.Add(_grid);

            ModalCopy _modalCopy = new ModalCopy();
            _modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(_modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(_modalCopy, AbsoluteLayoutFlags.All);
            _modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            TapGestureRecognizer _tapModalCopy = new TapGestureRecognizer();
            _tapModalCopy.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            _modalCopy.GestureRecognizers.Add(_tapModalCopy);
            _root.Children.Add(_modalCopy);

            ModalTacVu _modalTacVu = new ModalTacVu();
            _modalTacVu.SetBinding(VisualElement.IsVisibleProperty, "IsModalOption");
            AbsoluteLayout.SetLayoutBounds(_modalTacVu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_modalTacVu, AbsoluteLayoutFlags.All);
            _modalTacVu.BackgroundColor = Color.FromHex("#C0909090");
            TapGestureRecognizer _tapModalTacVu = new TapGestureRecognizer();
            _tapModalTacVu.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            _modalTacVu.GestureRecognizers.Add(_tapModalTacVu);
            _root.Children.Add(_modalTacVu);

            BoxView _nenDuyet = new BoxView();
            AbsoluteLayout.SetLayoutFlags(_nenDuyet, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_nenDuyet, new Rectangle(0, 0, 1, 1));
            _nenDuyet.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
            _nenDuyet.Opacity = 0.8;
            _nenDuyet.BackgroundColor = Color.LightGray;
            _root.Children.Add(_nenDuyet);

            Frame _frameDuyet = new Frame();
            AbsoluteLayout.SetLayoutBounds(_frameDuyet, new Rectangle(0, 0.5, 1, 250));
            AbsoluteLayout.SetLayoutFlags(_frameDuyet, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            _frameDuyet.HasShadow = false;
            _frameDuyet.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
            _frameDuyet.Padding = new Thickness(5);

            StackLayout _stackDuyet = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

            StackLayout _stackTieuDe = new StackLayout { Orientation = StackOrientation.Horizontal };
            Label _lblTieuDe = new Label
            {
                Text = "Nội dung trả lại",
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
            };
            _stackTieuDe.Children.Add(_lblTieuDe);

            ImageButton _btnDong = new ImageButton
            {
                Source = "unlogin.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                BackgroundColor = Color.Transparent,
                CommandParameter = "close",
            };
            _btnDong.SetBinding(ImageButton.CommandProperty, "PopupCommand");
            _stackTieuDe.Children.Add(_btnDong);
            _stackDuyet.Children.Add(_stackTieuDe);

            Frame _frameNoiDung = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(5),
                BorderColor = Color.Gray,
            };
            TextNoiDung = new CustomEditor();
            TextNoiDung.SetBinding(Editor.TextProperty, "NoiDungPhanHoi");
            TextNoiDung.HorizontalOptions = LayoutOptions.Fill;
            TextNoiDung.Placeholder = "Nhập nội dung trả lại";
            TextNoiDung.PlaceholderColor = Color.FromHex("#8B8B8B");
            TextNoiDung.HeightRequest = 150;
            _frameNoiDung.Content = TextNoiDung;
            _stackDuyet.Children.Add(_frameNoiDung);

            Frame _btnTraLai = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                BorderColor = Color.Gray,
                HeightRequest = 35,
                WidthRequest = 100,
                Margin = new Thickness(0, 0, 20, 0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
            };
            Grid.SetColumn(_btnTraLai, 1);
            TapGestureRecognizer _tapTraLai = new TapGestureRecognizer { CommandParameter = "tuchoi" };
            _tapTraLai.SetBinding(TapGestureRecognizer.CommandProperty, "PopupCommand");
            _btnTraLai.GestureRecognizers.Add(_tapTraLai);
            Label _lblTraLai = new Label
            {
                Text = "Trả lại",
                Style = (Style)Application.Current.Resources["LabelBold"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            _btnTraLai.Content = _lblTraLai;
            _stackDuyet.Children.Add(_btnTraLai);

            _frameDuyet.Content = _stackDuyet;
            _root.Children.Add(_frameDuyet);

            Content = _root;
        }

        /// <summary>
        /// App.IsDiChuyenManHinh is a shared guard: a second appearance while it is set returns
        /// early, so the refresh command runs only once per visit until OnDisappearing clears it.
        /// </summary>
        protected override void OnAppearing()
        {
            if (App.IsDiChuyenManHinh == true)
            {
                return;
            }
            App.IsDiChuyenManHinh = true;
            base.OnAppearing();

            // The binding context must be a GiaoViec_TP_ListViewModel; any other type makes vm
            // null and the Execute call throws.
            GiaoViec_TP_ListViewModel vm =  BindingContext as GiaoViec_TP_ListViewModel;
            vm.GoCapNhat.Execute(null);
        }

        protected override void OnDisappearing()
        {
            App.IsDiChuyenManHinh = false;
            base.OnDisappearing();
        }
    }
}

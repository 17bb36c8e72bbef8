/*
 * Builds the leader's task list page in code, with rows from ItemTemplateLoader of kind "TT". Over
 * the grid it stacks copy and action overlays, then a return-reason dialog whose taps send "close"
 * or "tuchoi" to PopupCommand.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.ListItemTemplate;
using JalleVia.CustomCell.Partial;
using JalleVia.CustomRenderers;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_TT_ListView : ContentPage
    {
        /// <summary>
        /// LoadItemTemplate reads this field each time a row is built.
        /// </summary>
        private ListView listGiaoViec;
        private CustomEditor TextNoiDung;

        /// <summary>The task row, with the buttons of a leader's list.</summary>
        private object LoadItemTemplate() => new ItemTemplateLoader { root = this, parentValues = new object[] { listGiaoViec }, kind = "TT", attachmentTemplate = CreateTinDinhKemTemplate() }.LoadDataTemplate();

        /// <summary>
        /// Layering follows insertion order: grid, copy overlay, action overlay, backdrop, then
        /// dialog on top.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Danh sách giao việc";

            var refreshItem = new ToolbarItem { Icon = "ic_refresh_white.png" };
            refreshItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(refreshItem);

            var root = new AbsoluteLayout();

            // Main content grid
            var grid = new Grid
            {
                RowSpacing = 0,
                Style = (Style)Application.Current.Resources["GridVPTT"]
            };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var timKiem = new TimKiem_InputView { HeightRequest = 55 };
            timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            grid.Children.Add(timKiem);

            var khongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(khongCoKetQua, 1);
            khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            grid.Children.Add(khongCoKetQua);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListData");
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            listGiaoViec.ItemTemplate = new DataTemplate(LoadItemTemplate);
            grid.Children.Add(listGiaoViec);

            var activityInit = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityInit, 2);
            activityInit.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityInit.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            grid.Children.Add(activityInit);

            var activityList = new Activity_ListView();
            Grid.SetRow(activityList, 3);
            activityList.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            grid.Children.Add(activityList);

            root.Children.Add(grid);

            // Copy overlay
            var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var tapCloseCopy = new TapGestureRecognizer();
            tapCloseCopy.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(tapCloseCopy);
            root.Children.Add(modalCopy);

            // Action overlay
            var modalTacVu = new ModalTacVu { BackgroundColor = Color.FromHex("#C0909090") };
            modalTacVu.SetBinding(VisualElement.IsVisibleProperty, "IsModalOption");
            AbsoluteLayout.SetLayoutBounds(modalTacVu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalTacVu, AbsoluteLayoutFlags.All);
            var tapCloseOption = new TapGestureRecognizer();
            tapCloseOption.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalTacVu.GestureRecognizers.Add(tapCloseOption);
            root.Children.Add(modalTacVu);

            // Return dialog
            var backdrop = new BoxView
            {
                Opacity = 0.8,
                BackgroundColor = Color.LightGray
            };
            AbsoluteLayout.SetLayoutFlags(backdrop, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(backdrop, new Rectangle(0, 0, 1, 1));
            backdrop.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
            root.Children.Add(backdrop);

            var dialogFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(5)
            };
            AbsoluteLayout.SetLayoutBounds(dialogFrame, new Rectangle(0, 0.5, 1, 250));
            AbsoluteLayout.SetLayoutFlags(dialogFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            dialogFrame.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");

            var dialogStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

            var headerStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            headerStack.Children.Add(new Label
            {
                Text = "Nội dung trả lại",
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            });
            var closeButton = new ImageButton
            {
                Source = "unlogin.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 30,
                BackgroundColor = Color.Transparent,
                CommandParameter = "close"
            };
            closeButton.SetBinding(ImageButton.CommandProperty, "PopupCommand");
            headerStack.Children.Add(closeButton);
            dialogStack.Children.Add(headerStack);

            var editorFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(5),
                BorderColor = Color.Gray
            };
            TextNoiDung = new CustomEditor
            {
                HorizontalOptions = LayoutOptions.Fill,
                Placeholder = "Nhập nội dung trả lại",
                PlaceholderColor = Color.FromHex("#8B8B8B"),
                HeightRequest = 150
            };
            TextNoiDung.SetBinding(Editor.TextProperty, "NoiDungPhanHoi");
            editorFrame.Content = TextNoiDung;
            dialogStack.Children.Add(editorFrame);

            var returnFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                BorderColor = Color.Gray,
                HeightRequest = 35,
                WidthRequest = 100,
                Margin = new Thickness(0, 0, 20, 0),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0)
            };
            Grid.SetColumn(returnFrame, 1);
            var tapReturn = new TapGestureRecognizer { CommandParameter = "tuchoi" };
            tapReturn.SetBinding(TapGestureRecognizer.CommandProperty, "PopupCommand");
            returnFrame.GestureRecognizers.Add(tapReturn);
            returnFrame.Content = new Label
            {
                Text = "Trả lại",
                Style = (Style)Application.Current.Resources["LabelBold"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            dialogStack.Children.Add(returnFrame);

            dialogFrame.Content = dialogStack;
            root.Children.Add(dialogFrame);

            Content = root;
        }
    }
}

/*
 * Builds the task list page in code and binds each control by property name to the binding
 * context. The shimmer and the main grid swap visibility on IsLoadShimmer, while the overlays and
 * the return-reason popup each toggle on their own flag.
 */
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout;
using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.CustomLayout.Shimmer;
using JalleVia.Services;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.Services.Model;
using JalleVia.Utilities;
using JalleVia.Utilities.CallApi;
using JalleVia.Utilities.HandleChoice;
using JalleVia.Utilities.old;
using JalleVia.Views.Main.BieuDo;
using JalleVia.Views.Modal;
using Prism.Services;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JalleVia.Services.Model.GiaoViec_Model;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TT_List : ContentPage
    {
        public GiaoViec_TT_List()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Also keeps the list and the editor in listGiaoViec and TextNoiDung for the rest of the
        /// class.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Danh sách giao việc";

            var refreshItem = new ToolbarItem { Icon = "ic_refresh_white.png" };
            refreshItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(refreshItem);

            var absoluteLayout = new AbsoluteLayout();

            // Main content grid
            var contentGrid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(contentGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(contentGrid, new Rectangle(0, 0, 1, 1));
            contentGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadShimmer", converter: new DaoNguocBoolConverter()));
            contentGrid.Style = (Style)Application.Current.Resources["GridVPTT"];
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var searchView = new TimKiem_InputView { HeightRequest = 55 };
            searchView.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            contentGrid.Children.Add(searchView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            contentGrid.Children.Add(noResultView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            contentGrid.Children.Add(activityView);

            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "ListData");
            Grid.SetRow(listView, 2);
            listView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            listView.Behaviors.Add(new InfiniteScrollBehavior());
            listView.ItemTemplate = new DataTemplate(LoadItemTemplate);
            contentGrid.Children.Add(listView);

            var loadingMoreView = new Activity_ListView();
            Grid.SetRow(loadingMoreView, 3);
            loadingMoreView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            contentGrid.Children.Add(loadingMoreView);

            absoluteLayout.Children.Add(contentGrid);

            // Copy overlay
            var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeCopyTap = new TapGestureRecognizer();
            closeCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeCopyTap);
            absoluteLayout.Children.Add(modalCopy);

            // Action overlay
            var modalTacVu = new ModalTacVu { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalTacVu.SetBinding(VisualElement.IsVisibleProperty, "IsModalOption");
            AbsoluteLayout.SetLayoutBounds(modalTacVu, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalTacVu, AbsoluteLayoutFlags.All);
            var closeOptionTap = new TapGestureRecognizer();
            closeOptionTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalTacVu.GestureRecognizers.Add(closeOptionTap);
            absoluteLayout.Children.Add(modalTacVu);

            // Return popup
            var dimBox = new BoxView { Opacity = 0.8, BackgroundColor = Color.LightGray };
            AbsoluteLayout.SetLayoutFlags(dimBox, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(dimBox, new Rectangle(0, 0, 1, 1));
            dimBox.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
            absoluteLayout.Children.Add(dimBox);

            var popupFrame = new Frame { HasShadow = false, Padding = new Thickness(5) };
            AbsoluteLayout.SetLayoutBounds(popupFrame, new Rectangle(0, 0.5, 1, 250));
            AbsoluteLayout.SetLayoutFlags(popupFrame, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            popupFrame.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");

            var popupStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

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
            popupStack.Children.Add(headerStack);

            var editorFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(5),
                BorderColor = Color.Gray
            };
            var editor = new CustomEditor
            {
                HorizontalOptions = LayoutOptions.Fill,
                Placeholder = "Nhập nội dung trả lại",
                PlaceholderColor = Color.FromRgb(139, 139, 139),
                HeightRequest = 150
            };
            editor.SetBinding(Editor.TextProperty, "NoiDungPhanHoi");
            editorFrame.Content = editor;
            popupStack.Children.Add(editorFrame);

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
            var returnTap = new TapGestureRecognizer { CommandParameter = "tuchoi" };
            returnTap.SetBinding(TapGestureRecognizer.CommandProperty, "PopupCommand");
            returnFrame.GestureRecognizers.Add(returnTap);
            returnFrame.Content = new Label
            {
                Text = "Trả lại",
                Style = (Style)Application.Current.Resources["LabelBold"],
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            popupStack.Children.Add(returnFrame);

            popupFrame.Content = popupStack;
            absoluteLayout.Children.Add(popupFrame);

            var rootGrid = new Grid();
            rootGrid.Children.Add(absoluteLayout);

            var shimmer = new Layout_ListMain();
            shimmer.SetBinding(ShimmerLayout.IsBusyProperty, "IsLoadShimmer");
            shimmer.SetBinding(VisualElement.IsVisibleProperty, "IsLoadShimmer");
            rootGrid.Children.Add(shimmer);

            listGiaoViec = listView;
            TextNoiDung = editor;

            Content = rootGrid;
        }
    }
}

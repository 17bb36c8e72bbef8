/*
 * Builds the page in code: a search bar, empty and loading states, a scrolling list and a copy
 * overlay.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.Partial;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiDao
{
    public partial class ChiDao_ListView : ContentPage
    {
        private ListView listIso;

        /// <summary>
        /// Bindings name view-model properties only, so they resolve against the page's
        /// BindingContext once it is set.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Danh sách chỉ đạo";

            var homeItem = new ToolbarItem
            {
                Icon = "ic_home_white_filled.png"
            };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var grid = new Grid
            {
                RowSpacing = 0,
                Style = (Style)Application.Current.Resources["GridVPTT"]
            };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var searchView = new TimKiem_InputView();
            searchView.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            grid.Children.Add(searchView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(noResultView);

            var activityView = new ActivityView
            {
                Margin = new Thickness(0)
            };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            grid.Children.Add(activityView);

            listIso = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "listIso",
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent
            };
            listIso.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "DanhSachChiDao");
            Grid.SetRow(listIso, 2);
            listIso.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            listIso.Behaviors.Add(new InfiniteScrollBehavior());

            var templateLoader = new ItemTemplateLoader { root = this };
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, listIso, grid, rootLayout, this };
            listIso.ItemTemplate = itemTemplate;
            grid.Children.Add(listIso);

            var loadingMoreView = new Activity_ListView();
            Grid.SetRow(loadingMoreView, 3);
            loadingMoreView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            grid.Children.Add(loadingMoreView);

            rootLayout.Children.Add(grid);

            var modalCopy = new ModalCopy
            {
                BackgroundColor = Color.FromHex("#C0909090")
            };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);

            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}

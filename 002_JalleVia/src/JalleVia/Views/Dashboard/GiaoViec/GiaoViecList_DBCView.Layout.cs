/*
 * Builds the task list page in code, with a copy overlay above a grid that holds the search bar,
 * the empty-result view, the scrolling list and its spinners.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.ListItemTemplate;
using JalleVia.CustomCell.Partial;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecList_DBCView : ContentPage
    {
        /// <summary>
        /// Also the binding source for the tap command on attachment rows.
        /// </summary>
        private ListView listGiaoViec;

        /// <summary>
        /// Builds the page in code: row 2 stacks the list and the initial spinner, and the copy
        /// overlay is added after the grid so it draws on top and intercepts taps.
        /// </summary>
        private void InitializeComponent()
        {
            SetBinding(TitleProperty, new Binding("Title"));

            var toolbarItem = new ToolbarItem();
            toolbarItem.SetBinding(MenuItem.IconProperty, new Binding("IsTextIcon"));
            toolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("GoCapNhat"));
            ToolbarItems.Add(toolbarItem);

            var layout = new AbsoluteLayout();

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

            var searchView = new TimKiem_InputView { HeightRequest = 55 };
            searchView.SetBinding(TimKiem_InputView.TappedTimKiemProperty, new Binding("TimKiemCommand"));
            grid.Children.Add(searchView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(noResultView);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ListData"));
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(IsVisibleProperty, new Binding("IsHaveData"));
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            var itemTemplateLoader = new ItemTemplateLoader
            {
                root = this
            };
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, listGiaoViec, grid, layout, this };
            itemTemplateLoader.attachmentTemplate = CreateAttachmentItemTemplate();
            listGiaoViec.ItemTemplate = itemTemplate;
            grid.Children.Add(listGiaoViec);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 2);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsLoadingInit"));
            activityView.SetBinding(IsVisibleProperty, new Binding("IsLoadingInit"));
            grid.Children.Add(activityView);

            var loadingMoreView = new Activity_ListView();
            Grid.SetRow(loadingMoreView, 3);
            loadingMoreView.SetBinding(IsVisibleProperty, new Binding("IsLoading"));
            grid.Children.Add(loadingMoreView);

            layout.Children.Add(grid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(IsVisibleProperty, new Binding("IsModalCopy"));
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(closeModalTap);
            layout.Children.Add(modalCopy);

            Content = layout;
        }
    }
}

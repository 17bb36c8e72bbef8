/*
 * Builds the task list page in code: search bar, empty-result view, a recycling list with infinite
 * scrolling whose rows come from ItemTemplateLoader, loading indicators and a copy modal.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.ListItemTemplate;
using JalleVia.CustomCell.Partial;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;

using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecListView : ContentPage
    {
        private ListView listGiaoViec;

        private object LoadDataTemplate() => new ItemTemplateLoader { root = this, parentValues = new object[] { listGiaoViec }, attachmentTemplate = CreateTinDinhKemTemplate() }.LoadDataTemplate();

        /// <summary>
        /// Rows 1 and 2 swap visibility on IsHaveData, so exactly one shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "Title");

            var capNhatItem = new ToolbarItem();
            capNhatItem.SetBinding(MenuItem.IconProperty, "IsTextIcon");
            capNhatItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(capNhatItem);

            var rootLayout = new AbsoluteLayout();

            var grid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.Style = (Style)Application.Current.Resources["GridVPTT"];
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var timKiem = new TimKiem_InputView { HeightRequest = 55 };
            timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            grid.Children.Add(timKiem);

            var khongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(khongCoKetQua, 1);
            khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(khongCoKetQua);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement);
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListData");
            listGiaoViec.HasUnevenRows = true;
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            listGiaoViec.SeparatorVisibility = SeparatorVisibility.None;
            listGiaoViec.SelectionMode = ListViewSelectionMode.None;
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            listGiaoViec.ItemTemplate = new DataTemplate(LoadDataTemplate);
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

            rootLayout.Children.Add(grid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}

/*
 * Builds the page in code as a search bar, empty-result view, recycling infinite-scroll list,
 * loading indicators and a tap-to-close copy overlay, all bound to view-model properties.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.ListItemTemplate;
using JalleVia.CustomCell.Partial;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecTheoDoiListView : ContentPage
    {
        /// <summary>
        /// Built here and then handed to its own item template loader as a parent value.
        /// </summary>
        private ListView listGiaoViec;

        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "Title");

            var toolbarItem = new ToolbarItem();
            toolbarItem.SetBinding(MenuItem.IconProperty, "IsTextIcon");
            toolbarItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(toolbarItem);

            var rootLayout = new AbsoluteLayout();

            var mainGrid = new Grid { RowSpacing = 0d };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0d, 0d, 1d, 1d));
            mainGrid.Style = (Style)Application.Current.Resources["GridVPTT"];
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var timKiem = new TimKiem_InputView { HeightRequest = 55d };
            timKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            mainGrid.Children.Add(timKiem);

            var khongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(khongCoKetQua, 1);
            khongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(khongCoKetQua);

            listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListData");
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            listGiaoViec.ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this, parentValues = new object[] { listGiaoViec }, attachmentTemplate = CreateAttachmentTemplate() }.LoadDataTemplate);
            mainGrid.Children.Add(listGiaoViec);

            var activityView = new ActivityView { Margin = new Thickness(0d) };
            Grid.SetRow(activityView, 2);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(activityView);

            var activityListView = new Activity_ListView();
            Grid.SetRow(activityListView, 3);
            activityListView.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            mainGrid.Children.Add(activityListView);

            rootLayout.Children.Add(mainGrid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0d, 0d, 1d, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}

/*
 * Builds the page in code and binds each element to the view model by property name. A shimmer
 * placeholder shows while IsLoadShimmer is true; otherwise a grid holds a no-result view, loading
 * indicators, and an infinitely scrolling list of rows from LoadDataTemplate. A copy overlay sits
 * on top and closes on tap.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalleVia.ViewModels.ViecLanViec.GiaoViec;
using JalleVia.Models.Base;

using JalleVia.Helpers;
using JalleVia.MenuPopup;
using JalleVia.Views.ChatHub;
using Syncfusion.ListView.XForms;
using static JalleVia.MenuPopup.Partial.MenuPopup;
using static JalleVia.MenuPopup.PopupPage_LvItemLongClick;
using JalleVia.Services.InfiniteScrolling;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecList : ContentPage
    {
        private Xamarin.Forms.ListView listGiaoViec;

        public GiaoViecList()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "Title");

            var toolbarItem = new ToolbarItem();
            toolbarItem.SetBinding(MenuItem.IconProperty, "IsTextIcon");
            toolbarItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
            ToolbarItems.Add(toolbarItem);

            var mainGrid = new Grid { RowSpacing = 0 };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLoadShimmer", converter: new JalleVia.Converters.DaoNguocBoolConverter());
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.Style = (Style)Application.Current.Resources["GridVPTT"];
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var noResultView = new JalleVia.CustomLayout.KhongCoKetQuaView();
            noResultView.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData", converter: new JalleVia.Converters.DaoNguocBoolConverter());
            mainGrid.Children.Add(noResultView);

            var activityInit = new JalleVia.CustomLayout.ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityInit, 1);
            activityInit.SetBinding(JalleVia.CustomLayout.ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityInit.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(activityInit);

            listGiaoViec = new Xamarin.Forms.ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "listGiaoViec"
            };
            listGiaoViec.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListData");
            listGiaoViec.HasUnevenRows = true;
            Grid.SetRow(listGiaoViec, 2);
            listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            listGiaoViec.SeparatorVisibility = Xamarin.Forms.SeparatorVisibility.None;
            listGiaoViec.SelectionMode = ListViewSelectionMode.None;
            listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
            listGiaoViec.ItemTemplate = new DataTemplate(LoadDataTemplate);
            mainGrid.Children.Add(listGiaoViec);

            var activityList = new JalleVia.CustomLayout.Activity_ListView();
            Grid.SetRow(activityList, 3);
            activityList.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            mainGrid.Children.Add(activityList);

            var absoluteLayout = new AbsoluteLayout();
            absoluteLayout.Children.Add(mainGrid);

            var modalCopy = new JalleVia.CustomLayout.CustomCell.Partial.ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            absoluteLayout.Children.Add(modalCopy);

            var rootGrid = new Grid();
            rootGrid.Children.Add(absoluteLayout);

            var shimmer = new JalleVia.CustomLayout.Shimmer.Layout_ListMain();
            shimmer.SetBinding(JalleVia.Controls.ShimmerLayout.IsBusyProperty, "IsLoadShimmer");
            shimmer.SetBinding(VisualElement.IsVisibleProperty, "IsLoadShimmer");
            rootGrid.Children.Add(shimmer);

            Content = rootGrid;
        }

        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The ViewCell must be exactly five parents up, or the cast fails. Changing the
                // row template's nesting breaks this.
                var grid = ((Grid)sender).Parent.Parent.Parent.Parent.Parent;
                var vc = (ViewCell)grid;
                vc.ForceUpdateSize();
            }
        }

        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Here the ViewCell is four levels above the label.
                var lb = ((Label)sender).Parent.Parent.Parent.Parent;
                var vc = (ViewCell)lb;
                vc.ForceUpdateSize();
            }
        }
    }
}

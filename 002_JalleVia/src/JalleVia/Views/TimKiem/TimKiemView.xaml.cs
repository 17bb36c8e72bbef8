/*
 * Builds the search page in code rather than XAML. The bound LoaiTimkiem value, set through the
 * two-tab header, decides through triggers which input, empty-result view, spinner and result list
 * show; each tab's views share grid rows 1 to 3. Every such view starts hidden, and a trigger
 * shows it only while its bound values match. Both lists bind their infinite-scroll behavior and
 * the bottom loader to the same IsLoading, and a copy modal lies over the whole grid.
 */
using System;
using System.Linq;
using JalleVia.CustomCell.Partial;
using JalleVia.Extensions;
using JalleVia.InfiniteScrolling;
using JalleVia.ViewModels.TimKiem;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemView : ContentPage
    {
        /// <summary>
        /// Assigned in InitializeComponent; CreateAttachFileView uses it as a binding source, so
        /// the list must exist before any attachment view is built.
        /// </summary>
        ListView listVanBan;
        ListView listHoso;

        public TimKiemView()
        {
            InitializeComponent();
        }

        // A tapped row only clears its selection; its attachments and copy menu have their own
        // taps.
        void listVanBan_ItemTapped(object sender, ItemTappedEventArgs e) => listVanBan.SelectedItem = null;
        void listHoso_ItemTapped(object sender, ItemTappedEventArgs e) => listHoso.SelectedItem = null;

        /// <summary>The row builders the lists' templates call (cells in TimKiemView.DocumentCell and .DossierCell).</summary>
        class VanBanItemTemplate
        {
            public TimKiemView root;
            public object LoadDataTemplate() => root.CreateVanBanCell();
        }

        class HoSoItemTemplate
        {
            public TimKiemView root;
            public object LoadDataTemplate() => root.CreateHoSoCell();
        }

        /// <summary>One attached file of a document: its title, which opens it when tapped.</summary>
        View CreateAttachFileView()
        {
            var title = new Label { TextColor = Color.FromHex("#1976D2") };
            title.SetBinding(Label.TextProperty, "title");
            var tap = new TapGestureRecognizer();
            // The command comes from the list's BindingContext, not from the row, whose context is
            // the attachment; "." passes that attachment as the parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listVanBan));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            title.GestureRecognizers.Add(tap);
            return title;
        }

        private void InitializeComponent()
        {
            var root = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(root, true);

            var grid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var tabs = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabs.SetValue(TabbedView.TextTap1Property, "Văn bản");
            tabs.SetValue(TabbedView.TextTap2Property, "Hồ sơ");
            tabs.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiVB");
            tabs.SetBinding(TabbedView.TapActiveProperty, "LoaiTimkiem");
            grid.Children.Add(tabs);

            var vanBanInput = new TimKiem_InputView();
            Grid.SetRow(vanBanInput, 1);
            vanBanInput.IsVisible = false;
            vanBanInput.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "SearchCommand");
            vanBanInput.Triggers.Add(VisibleWhen(typeof(ContentView), "LoaiTimkiem", "1"));
            grid.Children.Add(vanBanInput);

            var hoSoInput = new TimKiem_InputView();
            Grid.SetRow(hoSoInput, 1);
            hoSoInput.IsVisible = false;
            hoSoInput.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "SearchCommand");
            hoSoInput.Triggers.Add(VisibleWhen(typeof(ContentView), "LoaiTimkiem", "2"));
            grid.Children.Add(hoSoInput);

            var vanBanEmpty = new KhongCoKetQuaView();
            Grid.SetRow(vanBanEmpty, 2);
            vanBanEmpty.IsVisible = false;
            vanBanEmpty.Triggers.Add(VisibleWhenAll(typeof(ContentView), "IsHaveData_VB", "False", "LoaiTimkiem", "1"));
            grid.Children.Add(vanBanEmpty);

            var hoSoEmpty = new KhongCoKetQuaView();
            Grid.SetRow(hoSoEmpty, 2);
            hoSoEmpty.IsVisible = false;
            hoSoEmpty.Triggers.Add(VisibleWhenAll(typeof(ContentView), "IsHaveData_HS", "False", "LoaiTimkiem", "2"));
            grid.Children.Add(hoSoEmpty);

            var vanBanActivity = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(vanBanActivity, 2);
            vanBanActivity.SetValue(ActivityView.IsRunningActivityProperty, false);
            vanBanActivity.IsVisible = false;
            var vanBanActivityTrigger = VisibleWhenAll(typeof(ActivityView), "IsLoadingInit_VB", "True", "LoaiTimkiem", "1");
            vanBanActivityTrigger.Setters.Add(new Setter { Property = ActivityView.IsRunningActivityProperty, Value = true });
            vanBanActivity.Triggers.Add(vanBanActivityTrigger);
            grid.Children.Add(vanBanActivity);

            var hoSoActivity = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(hoSoActivity, 2);
            hoSoActivity.SetValue(ActivityView.IsRunningActivityProperty, false);
            hoSoActivity.IsVisible = false;
            var hoSoActivityTrigger = VisibleWhenAll(typeof(ActivityView), "IsLoadingInit_HS", "True", "LoaiTimkiem", "2");
            hoSoActivityTrigger.Setters.Add(new Setter { Property = ActivityView.IsRunningActivityProperty, Value = true });
            hoSoActivity.Triggers.Add(hoSoActivityTrigger);
            grid.Children.Add(hoSoActivity);

            listVanBan = new ListView(ListViewCachingStrategy.RecycleElement);
            listVanBan.ItemTapped += listVanBan_ItemTapped;
            listVanBan.IsVisible = false;
            listVanBan.SetBinding(ListView.ItemsSourceProperty, "ListTraCuuVanBan");
            Grid.SetRow(listVanBan, 3);
            listVanBan.HasUnevenRows = true;
            listVanBan.SeparatorVisibility = SeparatorVisibility.None;
            listVanBan.Triggers.Add(VisibleWhenAll(typeof(ListView), "IsHaveData_VB", "True", "LoaiTimkiem", "1"));
            var vanBanScroll = new InfiniteScrollBehavior();
            vanBanScroll.SetBinding(InfiniteScrollBehavior.IsLoadingMoreProperty, "IsLoading");
            listVanBan.Behaviors.Add(vanBanScroll);
            listVanBan.ItemTemplate = new DataTemplate(new VanBanItemTemplate { root = this }.LoadDataTemplate);
            grid.Children.Add(listVanBan);

            listHoso = new ListView(ListViewCachingStrategy.RecycleElement);
            listHoso.ItemTapped += listHoso_ItemTapped;
            listHoso.SetBinding(ListView.ItemsSourceProperty, "ListTraCuuHoSo");
            listHoso.IsVisible = false;
            Grid.SetRow(listHoso, 3);
            listHoso.HasUnevenRows = true;
            listHoso.SeparatorVisibility = SeparatorVisibility.None;
            listHoso.Triggers.Add(VisibleWhenAll(typeof(ListView), "IsHaveData_HS", "True", "LoaiTimkiem", "2"));
            var hoSoScroll = new InfiniteScrollBehavior();
            hoSoScroll.SetBinding(InfiniteScrollBehavior.IsLoadingMoreProperty, "IsLoading");
            listHoso.Behaviors.Add(hoSoScroll);
            listHoso.ItemTemplate = new DataTemplate(new HoSoItemTemplate { root = this }.LoadDataTemplate);
            grid.Children.Add(listHoso);

            var loadingMore = new Activity_ListView();
            Grid.SetRow(loadingMore, 4);
            loadingMore.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            grid.Children.Add(loadingMore);

            root.Children.Add(grid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeTap);
            root.Children.Add(modalCopy);

            Content = root;
        }

        /// <summary>
        /// With value "2" on LoaiTimkiem, only hoSoInput shows.
        /// </summary>
        private static DataTrigger VisibleWhen(Type targetType, string path, string value)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        /// <summary>
        /// Both conditions must hold: listVanBan shows only while IsHaveData_VB is "True" and
        /// LoaiTimkiem is "1".
        /// </summary>
        private static MultiTrigger VisibleWhenAll(Type targetType, string firstPath, string firstValue, string secondPath, string secondValue)
        {
            var trigger = new MultiTrigger(targetType);
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding(firstPath), Value = firstValue });
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding(secondPath), Value = secondValue });
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }
    }
}

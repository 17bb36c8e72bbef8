/*
 * Builds the two-tab history page in code; TapActive and the loading flags pick which list shows.
 */
using JalleVia.Extensions;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Controls;
using TabbedView = QLXayDungModule.Controls.TabbedView;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu {

    public partial class LichSuCongTrinhView : ContentPage {

        private void InitializeComponent() {
            Title = "Lịch sử công trình";

            Layout<View> rootLayout = new RelativeLayout();

            // Tabs
            TabbedView tabbedView = new TabbedView();
            RelativeLayout.SetWidthConstraint(tabbedView, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetXConstraint(tabbedView, Constraint.Constant(0));
            RelativeLayout.SetYConstraint(tabbedView, Constraint.Constant(5));
            tabbedView.HeightRequest = 50d;
            tabbedView.SetValue(TabbedView.TextTap1Property, "Sai phép");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Không phép");
            tabbedView.SetBinding(TabbedView.TapActiveProperty, new Binding("TapActive", BindingMode.TwoWay)); // the tapped tab reaches the view model, whose TapActive picks the list and the search
            rootLayout.Children.Add(tabbedView);

            // Search
            TimKiem_InputView timKiemView = new TimKiem_InputView();
            RelativeLayout.SetWidthConstraint(timKiemView, Constraint.RelativeToParent(parent => parent.Width - 10));
            RelativeLayout.SetXConstraint(timKiemView, Constraint.Constant(5));
            RelativeLayout.SetYConstraint(timKiemView, Constraint.Constant(60));
            timKiemView.HeightRequest = 55d;
            timKiemView.SetBinding(TimKiem_InputView.TappedTimKiemProperty, new Binding("TimKiemCommand"));
            rootLayout.Children.Add(timKiemView);

            // First tab: permits
            Grid giayPhepGrid = new Grid();
            giayPhepGrid.IsVisible = false;
            RelativeLayout.SetWidthConstraint(giayPhepGrid, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(giayPhepGrid, Constraint.RelativeToParent(parent => parent.Height - 115));
            RelativeLayout.SetYConstraint(giayPhepGrid, Constraint.Constant(115));
            MultiTrigger giayPhepTrigger = new MultiTrigger(typeof(Grid));
            giayPhepTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            giayPhepTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("TapActive"), Value = "1" });
            giayPhepTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            giayPhepGrid.Triggers.Add(giayPhepTrigger);

            EmptyDataView giayPhepEmpty = new EmptyDataView();
            giayPhepEmpty.VerticalOptions = LayoutOptions.CenterAndExpand;
            giayPhepEmpty.HorizontalOptions = LayoutOptions.CenterAndExpand;
            giayPhepEmpty.SetValue(EmptyDataView.TextProperty, "Không tìm thấy dữ liệu");
            giayPhepEmpty.SetBinding(EmptyDataView.RefreshCommandProperty, new Binding("RefreshCommand"));
            giayPhepEmpty.SetBinding(EmptyDataView.IsShowProperty, new Binding("IsHaveData", converter: (IValueConverter)Application.Current.Resources["daoNguocBool"]));
            giayPhepGrid.Children.Add(giayPhepEmpty);

            giayphepxd = new CollectionView();
            giayphepxd.StyleId = "giayphepxd";
            giayphepxd.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData"));
            giayphepxd.SetBinding(ItemsView.ItemsSourceProperty, new Binding("GiayPhepXayDungGetLst_Results"));
            giayphepxd.SetBinding(ItemsView.RemainingItemsThresholdProperty, new Binding("ItemThreshold"));
            giayphepxd.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("ItemThresholdReachedCommand"));
            giayphepxd.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5d };
            giayphepxd.ItemTemplate = LoadDataTemplate();
            giayPhepGrid.Children.Add(giayphepxd);
            rootLayout.Children.Add(giayPhepGrid);

            // Second tab: reports
            Grid phanAnhGrid = new Grid();
            phanAnhGrid.IsVisible = false;
            RelativeLayout.SetWidthConstraint(phanAnhGrid, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(phanAnhGrid, Constraint.RelativeToParent(parent => parent.Height - 115));
            RelativeLayout.SetYConstraint(phanAnhGrid, Constraint.Constant(115));
            MultiTrigger phanAnhTrigger = new MultiTrigger(typeof(Grid));
            phanAnhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInitPhanAnh"), Value = "False" });
            phanAnhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("TapActive"), Value = "2" });
            phanAnhTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            phanAnhGrid.Triggers.Add(phanAnhTrigger);

            EmptyDataView phanAnhEmpty = new EmptyDataView();
            phanAnhEmpty.VerticalOptions = LayoutOptions.CenterAndExpand;
            phanAnhEmpty.HorizontalOptions = LayoutOptions.CenterAndExpand;
            phanAnhEmpty.SetValue(EmptyDataView.TextProperty, "Không tìm thấy dữ liệu");
            phanAnhEmpty.SetBinding(EmptyDataView.RefreshCommandProperty, new Binding("RefreshPhanAnhCommand"));
            phanAnhEmpty.SetBinding(EmptyDataView.IsShowProperty, new Binding("IsHaveDataPhanAnh", converter: (IValueConverter)Application.Current.Resources["daoNguocBool"]));
            phanAnhGrid.Children.Add(phanAnhEmpty);

            phananhs = new CollectionView();
            phananhs.StyleId = "phananhs";
            phananhs.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveDataPhanAnh"));
            RelativeLayout.SetWidthConstraint(phananhs, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(phananhs, Constraint.RelativeToParent(parent => parent.Height));
            phananhs.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PhanAnhVPXD_TraCuu_Results"));
            phananhs.SetBinding(ItemsView.RemainingItemsThresholdProperty, new Binding("ItemThreshold_PhanAnh"));
            phananhs.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("ItemThresholdReached_PhanAnhCommand"));
            phananhs.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 5d };
            phananhs.ItemTemplate = new DataTemplate(typeof(LichSuCongTrinhItem));
            phanAnhGrid.Children.Add(phananhs);
            rootLayout.Children.Add(phanAnhGrid);

            // Loading banner
            FlexLayout loadingLayout = new FlexLayout();
            loadingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            RelativeLayout.SetWidthConstraint(loadingLayout, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetYConstraint(loadingLayout, Constraint.RelativeToParent(parent => parent.Height - 30));
            loadingLayout.BackgroundColor = (Color)Application.Current.Resources["ColorGreen"];
            loadingLayout.Padding = new Thickness(0d, 5d);
            loadingLayout.Direction = FlexDirection.Row;
            loadingLayout.JustifyContent = FlexJustify.Center;
            loadingLayout.AlignItems = FlexAlignItems.End;
            loadingLayout.HeightRequest = 30d;

            ActivityIndicator activityIndicator = new ActivityIndicator();
            activityIndicator.Margin = new Thickness(5d, 0d);
            activityIndicator.WidthRequest = 20d;
            activityIndicator.IsRunning = true;
            activityIndicator.Color = Color.White;
            loadingLayout.Children.Add(activityIndicator);

            Label loadingLabel = new Label();
            loadingLabel.Style = (Style)Application.Current.Resources["LabelBold"];
            loadingLabel.TextColor = Color.White;
            loadingLabel.Text = "Đang tải dữ liệu...";
            loadingLayout.Children.Add(loadingLabel);
            rootLayout.Children.Add(loadingLayout);

            // Overlay
            stackContainFilter = new StackLayout();
            stackContainFilter.StyleId = "stackContainFilter";
            stackContainFilter.IsVisible = false;
            RelativeLayout.SetWidthConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Height));
            stackContainFilter.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColorTransparentBlack");
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TappedCloseXuLy_TappedView;
            stackContainFilter.GestureRecognizers.Add(tapGesture);
            rootLayout.Children.Add(stackContainFilter);

            // File viewer
            _lstFile = new Template_ListFile();
            _lstFile.StyleId = "_lstFile";
            _lstFile.Scale = 0d;
            _lstFile.IsVisible = false;
            _lstFile.CloseViewer += TappedCloseXuLy_TappedView;
            _lstFile.HeightRequest = 220d;
            RelativeLayout.SetXConstraint(_lstFile, Constraint.Constant(5));
            RelativeLayout.SetYConstraint(_lstFile, Constraint.RelativeToParent(parent => parent.Height * 0.5 - 150));
            RelativeLayout.SetWidthConstraint(_lstFile, Constraint.RelativeToParent(parent => parent.Width - 10));
            _lstFile.SetBinding(Template_ListFile.XemFileCommandProperty, new Binding("XemTapTinAlfrescoCommand"));
            rootLayout.Children.Add(_lstFile);

            Content = rootLayout;
        }
    }
}

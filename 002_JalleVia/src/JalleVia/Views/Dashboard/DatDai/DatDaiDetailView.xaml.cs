/*
 * Builds the land-record detail page in code. A two-tab header switches between a scrolling detail
 * card and a process list, which share the grid with a loading indicator and an empty-result view.
 * Their visibility follows the view model's LoaiChiTiet, IsLoadingInit and IsHaveData. Tapping a
 * field sends its value to ClickOpenModalCopy, and an overlay bound to IsModalCopy closes through
 * ClickCloseModalCopy.
 */
using JalleVia.CustomCell;
using JalleVia.CustomCell.Partial;
using JalleVia.Converters;
using JalleVia.Effects;
using JalleVia.Extensions;
using JalleVia.ViewModels.Dashboard.DatDai;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.DatDai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatDaiDetailView : ContentPage
    {
        private StackLayout chiTiet;
        private ListView listQuaTrinh;

        public DatDaiDetailView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Title = "Chi tiết hồ sơ đất đai";

            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, new Binding("GoHomeCommand"));
            ToolbarItems.Add(homeItem);

            var root = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(root, true);

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowSpacing = 0;
            mainGrid.Style = (Style)GetResource("GridVPTT");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabbedView = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, new Binding("ChonLoaiChiTiet"));
            tabbedView.SetBinding(TabbedView.TapActiveProperty, new Binding("LoaiChiTiet"));
            mainGrid.Children.Add(tabbedView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(noResultView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsLoadingInit"));
            activityView.SetBinding(IsVisibleProperty, new Binding("IsLoadingInit"));
            mainGrid.Children.Add(activityView);

            var detailScroll = new ScrollView { IsVisible = false };
            Grid.SetRow(detailScroll, 1);
            detailScroll.Triggers.Add(CreateVisibleTrigger(typeof(ScrollView), "1"));

            var boxFrame = new Frame { Style = (Style)GetResource("BoxStyle") };

            chiTiet = new StackLayout { Spacing = 3 };

            var receiptLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            receiptLabel.SetDynamicResource(Label.TextColorProperty, "ColorRed");
            receiptLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            receiptLabel.SetBinding(Label.TextProperty, new Binding("receiptNumber"));
            receiptLabel.Style = (Style)GetResource("LabelBold");
            AddCopyEffect(receiptLabel, "receiptNumber");
            chiTiet.Children.Add(receiptLabel);

            var contentLabel = new Label { Margin = new Thickness(10, 0) };
            contentLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            contentLabel.SetBinding(IsVisibleProperty, new Binding("recordTypeName", converter: new CheckNullConverter()));
            contentLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            contentLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("recordTypeName"));
            var contentText = new FormattedString();
            contentText.Spans.Add(new Span { Text = "Nội dung: ", FontAttributes = FontAttributes.Bold });
            var recordTypeSpan = new Span();
            recordTypeSpan.SetBinding(Span.TextProperty, new Binding("recordTypeName"));
            contentText.Spans.Add(recordTypeSpan);
            contentLabel.FormattedText = contentText;
            contentLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(contentLabel);

            var nameLabel = new Label { Margin = new Thickness(10, 0) };
            nameLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name_Address", stringFormat: "Ông bà {0}"));
            AddCopyEffect(nameLabel, "Name_Address");
            chiTiet.Children.Add(nameLabel);

            var fieldLabel = new Label { Margin = new Thickness(10, 0) };
            fieldLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            fieldLabel.SetBinding(IsVisibleProperty, new Binding("fieldName", converter: new CheckNullConverter()));
            fieldLabel.SetBinding(Label.TextProperty, new Binding("fieldName"));
            fieldLabel.Style = (Style)GetResource("LabelBold");
            fieldLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
            AddCopyEffect(fieldLabel, "fieldName");
            chiTiet.Children.Add(fieldLabel);

            var dateGrid = new Grid();
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var receiveTitle = new Label
            {
                Style = (Style)GetResource("LabelBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày nhận"
            };
            Grid.SetColumn(receiveTitle, 0);
            dateGrid.Children.Add(receiveTitle);

            var appointTitle = new Label
            {
                Style = (Style)GetResource("LabelBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày hẹn trả"
            };
            Grid.SetColumn(appointTitle, 1);
            dateGrid.Children.Add(appointTitle);

            var receiveDateLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(receiveDateLabel, 0);
            Grid.SetRow(receiveDateLabel, 1);
            receiveDateLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            receiveDateLabel.SetBinding(Label.TextProperty, new Binding("receiveDate"));
            receiveDateLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
            receiveDateLabel.Style = (Style)GetResource("LabelBold");
            AddCopyEffect(receiveDateLabel, "receiveDate");
            dateGrid.Children.Add(receiveDateLabel);

            var appointDateLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(appointDateLabel, 1);
            Grid.SetRow(appointDateLabel, 1);
            appointDateLabel.SetDynamicResource(Label.TextColorProperty, "ColorRed");
            appointDateLabel.FontAttributes = FontAttributes.Bold;
            appointDateLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            appointDateLabel.SetBinding(Label.TextProperty, new Binding("appointDate"));
            appointDateLabel.Style = (Style)GetResource("LabelBold");
            AddCopyEffect(appointDateLabel, "appointDate");
            dateGrid.Children.Add(appointDateLabel);

            chiTiet.Children.Add(dateGrid);

            var statusFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                HeightRequest = 45,
                BackgroundColor = Color.FromHex("#81C784")
            };

            var statusLabel = new Label { Margin = new Thickness(10, 0) };
            statusLabel.SetBinding(BindingContextProperty, new Binding("ChiTiet_DatDai"));
            statusLabel.Style = (Style)GetResource("LabelBold");
            statusLabel.TextColor = Color.White;
            statusLabel.HorizontalOptions = LayoutOptions.Start;
            statusLabel.VerticalOptions = LayoutOptions.Center;
            statusLabel.SetBinding(Label.TextProperty, new Binding("statusName"));
            statusFrame.Content = statusLabel;

            chiTiet.Children.Add(statusFrame);

            boxFrame.Content = chiTiet;
            detailScroll.Content = boxFrame;
            mainGrid.Children.Add(detailScroll);

            listQuaTrinh = new ListView
            {
                Margin = new Thickness(0),
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.SetBinding(ListView.ItemsSourceProperty, new Binding("ChiTiet_QuaTrinh"));
            listQuaTrinh.ItemTemplate = new DataTemplate(LoadQuaTrinhTemplate);
            listQuaTrinh.Triggers.Add(CreateVisibleTrigger(typeof(ListView), "2"));
            mainGrid.Children.Add(listQuaTrinh);

            root.Children.Add(mainGrid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(IsVisibleProperty, new Binding("IsModalCopy"));
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(closeTap);
            root.Children.Add(modalCopy);

            Content = root;
        }

        private void AddCopyEffect(Label label, string path)
        {
            // The source is chiTiet because each label's own BindingContext is switched to
            // ChiTiet_DatDai, so chiTiet must exist before this call.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding(path));
            label.Effects.Add(new TappedAndLongTappedEffect());
        }

        private static MultiTrigger CreateVisibleTrigger(Type targetType, string loaiChiTiet)
        {
            var trigger = new MultiTrigger(targetType);
            // The view shows only while all three conditions match, such as tab "1" with loading
            // done and data present.
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = loaiChiTiet });
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            trigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
            return trigger;
        }

        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }
    }
}

/*
 * Builds the chat history page in code, with hidden overlays stacked above the list.
 */
using JalleVia.Converters;
using JalleVia.CustomRenderers;
using JalleVia.Extensions;
using JalleVia.Tabbar;
using Xamarin.Forms;

namespace JalleVia.Views.Chats
{
    public partial class ChatLichSuView : ContentPage
    {
        /// <summary>
        /// Later rootLayout children draw on top, so each overlay covers the grid once shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TabBadge.BadgeTextProperty, "CountBadge");
            this.SetValue(TabBadge.BadgeMarginProperty, new Thickness(-5, -3));
            this.SetValue(TabBadge.BadgePositionProperty, BadgePosition.PositionTopRight);

            ToolbarItem menuItem = new ToolbarItem() { Name = "MenuItem1", Icon = "ic_moremenu_white.png" };
            menuItem.Clicked += GoOptionMenu;
            this.ToolbarItems.Add(menuItem);

            RelativeLayout rootLayout = new RelativeLayout();

            Grid gridMain = new Grid()
            {
                RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            TimKiem_InputView inputTimKiem = new TimKiem_InputView();
            inputTimKiem.SetValue(TimKiem_InputView.PlaceholderTextProperty, "Tìm kiếm trò chuyện");
            inputTimKiem.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
            gridMain.Children.Add(inputTimKiem);

            KhongCoKetQuaView viewKhongCoKetQua = new KhongCoKetQuaView();
            Grid.SetRow(viewKhongCoKetQua, 1);
            viewKhongCoKetQua.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            gridMain.Children.Add(viewKhongCoKetQua);

            lstHistory = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(lstHistory, 1);
            lstHistory.SetBinding(ListView.ItemsSourceProperty, "Items");
            lstHistory.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
            gridMain.Children.Add(lstHistory);

            ActivityView activityLoading = new ActivityView() { VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(activityLoading, 1);
            activityLoading.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityLoading.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            gridMain.Children.Add(activityLoading);

            rootLayout.Children.Add(gridMain,
                Constraint.RelativeToParent(r => 0),
                Constraint.RelativeToParent(r => 0),
                Constraint.RelativeToParent(r => r.Width),
                Constraint.RelativeToParent(r => r.Height));

            stackContainFilter = new StackLayout()
            {
                IsVisible = false,
                BackgroundColor = Color.FromRgba(128, 128, 128, 192)
            };
            TapGestureRecognizer tapFilter = new TapGestureRecognizer();
            tapFilter.Tapped += TapGestureRecognizer_Tapped;
            stackContainFilter.GestureRecognizers.Add(tapFilter);
            rootLayout.Children.Add(stackContainFilter,
                widthConstraint: Constraint.RelativeToParent(r => r.Width),
                heightConstraint: Constraint.RelativeToParent(r => r.Height));

            btnChatBot = new DraggableViewCustom();
            btnChatBot.SetValue(DraggableViewCustom.DragModeProperty, DragMode.LongPress);
            btnChatBot.SetValue(DraggableViewCustom.RemoveSizeButtonProperty, 50);
            btnChatBot.SetValue(DraggableViewCustom.DragDirectionProperty, DragDirectionType.All);
            TapGestureRecognizer tapChatBot = new TapGestureRecognizer();
            tapChatBot.Tapped += ImageButton_Clicked;
            btnChatBot.GestureRecognizers.Add(tapChatBot);

            MaterialFrame frameChatBot = new MaterialFrame()
            {
                BackgroundColor = (Color)Application.Current.Resources["ColorSecondary"],
                Padding = new Thickness(0),
                CornerRadius = 30
            };
            frameChatBot.SetValue(MaterialFrame.ElevationProperty, 30f);

            Grid gridCountOnline = new Grid()
            {
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            Label labelCountOnline = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)Application.Current.Resources["ColorTertiary"],
                FontSize = 20,
                Style = Application.Current.Resources["LabelBold"] as Style
            };
            labelCountOnline.SetBinding(Label.TextProperty, "CountOnline");
            gridCountOnline.Children.Add(labelCountOnline);

            Label labelOnline = new Label()
            {
                Text = "Online",
                FontSize = 10,
                TextColor = (Color)Application.Current.Resources["ColorTertiary"],
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = Application.Current.Resources["LabelBold"] as Style
            };
            Grid.SetRow(labelOnline, 1);
            gridCountOnline.Children.Add(labelOnline);

            frameChatBot.Content = gridCountOnline;
            btnChatBot.Content = frameChatBot;
            rootLayout.Children.Add(btnChatBot,
                Constraint.RelativeToParent(r => r.Width * 0.83),
                Constraint.RelativeToParent(r => r.Height * 0.88),
                Constraint.Constant(60),
                Constraint.Constant(60));

            ModalRight = new ContentView()
            {
                IsVisible = false,
                BackgroundColor = Color.FromRgba(128, 128, 128, 192)
            };

            Grid gridModal = new Grid()
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                }
            };

            StackLayout stackModalLeft = new StackLayout();
            TapGestureRecognizer tapModalLeft = new TapGestureRecognizer();
            tapModalLeft.Tapped += ClosedModal;
            stackModalLeft.GestureRecognizers.Add(tapModalLeft);
            gridModal.Children.Add(stackModalLeft);

            Grid gridMenu = new Grid()
            {
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.White,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            Grid.SetRow(gridMenu, 0);
            Grid.SetColumn(gridMenu, 1);

            StackLayout CreateOptionMenuItem(int row, string commandPath, string icon, string text)
            {
                StackLayout stackItem = new StackLayout() { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(stackItem, row);
                TapGestureRecognizer tapItem = new TapGestureRecognizer();
                tapItem.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                tapItem.Tapped += GoOptionMenu;
                stackItem.GestureRecognizers.Add(tapItem);
                stackItem.Children.Add(new Label
                {
                    Text = icon,
                    FontFamily = (OnPlatform<string>)Application.Current.Resources["Themify"],
                    TextColor = Color.FromRgb(204, 204, 204),
                    FontSize = 30,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                });
                stackItem.Children.Add(new Label()
                {
                    Text = text,
                    Style = Application.Current.Resources["LabelBold"] as Style,
                    VerticalTextAlignment = TextAlignment.Center
                });
                return stackItem;
            }

            gridMenu.Children.Add(CreateOptionMenuItem(0, "EventGoDanhSach", "\uE694", "  Danh sách nhóm"));
            gridMenu.Children.Add(CreateOptionMenuItem(1, "EventGoAddNhom", "\uE61D", "  Tạo nhóm"));
            gridMenu.Children.Add(CreateOptionMenuItem(2, "EventGoTroChuyen", "\uE643", "  Trò chuyện mới"));
            gridModal.Children.Add(gridMenu);

            StackLayout stackModalBottom = new StackLayout();
            Grid.SetRow(stackModalBottom, 1);
            Grid.SetColumnSpan(stackModalBottom, 2);
            TapGestureRecognizer tapModalBottom = new TapGestureRecognizer();
            tapModalBottom.Tapped += ClosedModal;
            stackModalBottom.GestureRecognizers.Add(tapModalBottom);
            gridModal.Children.Add(stackModalBottom);

            ModalRight.Content = gridModal;
            rootLayout.Children.Add(ModalRight,
                Constraint.RelativeToParent(r => 0),
                Constraint.RelativeToParent(r => 0),
                Constraint.RelativeToParent(r => r.Width),
                Constraint.RelativeToParent(r => r.Height));

            frameThuTuc = new Frame()
            {
                IsVisible = false,
                BackgroundColor = Color.FromRgb(250, 250, 250),
                CornerRadius = 20,
                Padding = new Thickness(5, 5, 5, 40)
            };

            Grid gridOnlineList = new Grid()
            {
                Padding = new Thickness(5, 0),
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                }
            };

            Span spanText = new Span() { Text = "Đang hoạt động", Style = Application.Current.Resources["SpanBold"] as Style, FontSize = 25 };
            Span spanCountOnline = new Span() { FontSize = 25, Style = Application.Current.Resources["SpanBold"] as Style, TextColor = (Color)Application.Current.Resources["ColorRed"] };
            spanCountOnline.SetBinding(Span.TextProperty, new Binding("CountOnline", BindingMode.OneWay, stringFormat: " ({0})"));
            FormattedString formattedOnline = new FormattedString();
            formattedOnline.Spans.Add(spanText);
            formattedOnline.Spans.Add(spanCountOnline);

            Label labelInfo = new Label()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = formattedOnline
            };
            gridOnlineList.Children.Add(labelInfo);

            lstView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("Key")
            };
            Grid.SetRow(lstView, 1);
            lstView.SetBinding(ListView.ItemsSourceProperty, "Items_On");
            gridOnlineList.Children.Add(lstView);

            frameThuTuc.Content = gridOnlineList;
            rootLayout.Children.Add(frameThuTuc,
                Constraint.RelativeToParent(r => 0),
                Constraint.RelativeToParent(r => r.Height * 0.12),
                Constraint.RelativeToParent(r => r.Width),
                Constraint.RelativeToParent(r => r.Height * 0.94));

            Content = rootLayout;
        }
    }
}

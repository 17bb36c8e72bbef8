/*
 * Builds the page in code and binds each view to view-model property names; later children draw on
 * top, so modals, overlay and popup cover the list, and the shimmer covers everything.
 */
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout;
using JalleVia.CustomLayout.CustomCell;
using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.CustomLayout.Shimmer;
using JalleVia.Services;
using JalleVia.Services.InfiniteScrolling;
using JalleVia.Views.Modal;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GiaoViec_TP_List : ContentPage
	{
		public GiaoViec_TP_List ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// The main grid is hidden through the inverted IsLoadShimmer binding, so the shimmer and
		/// the content never show together.
		/// </summary>
		private void InitializeComponent()
		{
			Title = "Danh sách giao việc";

			var refreshItem = new ToolbarItem { Icon = "ic_refresh_white.png" };
			refreshItem.SetBinding(MenuItem.CommandProperty, "GoCapNhat");
			ToolbarItems.Add(refreshItem);

			var rootGrid = new Grid();
			var contentLayout = new AbsoluteLayout();

			var mainGrid = new Grid
			{
				RowSpacing = 0,
				Style = (Style)Application.Current.Resources["GridVPTT"],
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
			mainGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadShimmer", converter: new DaoNguocBoolConverter()));

			var tabs = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
			tabs.SetBinding(TabbedView.TextTap1Property, "TapName");
			tabs.SetBinding(TabbedView.TextTap2Property, "TapName_1");
			tabs.SetBinding(TabbedView.TappedCommandProperty, "ChonTap");
			tabs.SetBinding(TabbedView.TapActiveProperty, "LoaiTap");
			mainGrid.Children.Add(tabs);

			var search = new TimKiem_InputView { HeightRequest = 55 };
			Grid.SetRow(search, 1);
			search.SetBinding(TimKiem_InputView.TappedTimKiemProperty, "TimKiemCommand");
			mainGrid.Children.Add(search);

			var noResult = new KhongCoKetQuaView { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Grid.SetRow(noResult, 1);
			noResult.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
			mainGrid.Children.Add(noResult);

			var loadingInit = new ActivityView { Margin = new Thickness(0) };
			Grid.SetRow(loadingInit, 2);
			loadingInit.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
			loadingInit.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
			mainGrid.Children.Add(loadingInit);

			listGiaoViec = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None,
				SelectionMode = ListViewSelectionMode.None
			};
			Grid.SetRow(listGiaoViec, 3);
			listGiaoViec.SetBinding(ListView.ItemsSourceProperty, "ListData");
			listGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "IsHaveData");
			listGiaoViec.Behaviors.Add(new InfiniteScrollBehavior());
			var itemTemplate = new DataTemplate();
			var templateLoader = new ep
			{
				parentValues = new object[] { itemTemplate, listGiaoViec, mainGrid, contentLayout, rootGrid, this },
				root = this
			};
			((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			listGiaoViec.ItemTemplate = itemTemplate;
			mainGrid.Children.Add(listGiaoViec);

			var loadingMore = new Activity_ListView();
			Grid.SetRow(loadingMore, 4);
			loadingMore.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
			mainGrid.Children.Add(loadingMore);

			contentLayout.Children.Add(mainGrid);

			var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
			modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
			AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
			var closeCopyTap = new TapGestureRecognizer();
			closeCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
			modalCopy.GestureRecognizers.Add(closeCopyTap);
			contentLayout.Children.Add(modalCopy);

			var modalOption = new ModalTacVu { BackgroundColor = Color.FromHex("#C0909090") };
			modalOption.SetBinding(VisualElement.IsVisibleProperty, "IsModalOption");
			AbsoluteLayout.SetLayoutBounds(modalOption, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(modalOption, AbsoluteLayoutFlags.All);
			var closeOptionTap = new TapGestureRecognizer();
			closeOptionTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
			modalOption.GestureRecognizers.Add(closeOptionTap);
			contentLayout.Children.Add(modalOption);

			var overlay = new BoxView { Opacity = 0.8, BackgroundColor = Color.LightGray };
			AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
			overlay.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");
			contentLayout.Children.Add(overlay);

			var returnPopup = new Frame { HasShadow = false, Padding = new Thickness(5) };
			AbsoluteLayout.SetLayoutBounds(returnPopup, new Rectangle(0, 0.5, 1, 250));
			AbsoluteLayout.SetLayoutFlags(returnPopup, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
			returnPopup.SetBinding(VisualElement.IsVisibleProperty, "IsShowDuyet");

			var popupStack = new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand };

			var header = new StackLayout { Orientation = StackOrientation.Horizontal };
			header.Children.Add(new Label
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
			header.Children.Add(closeButton);
			popupStack.Children.Add(header);

			var editorFrame = new Frame
			{
				HasShadow = false,
				CornerRadius = 5,
				Padding = new Thickness(5),
				BorderColor = Color.Gray
			};
			TextNoiDung = new CustomEditor
			{
				HorizontalOptions = LayoutOptions.Fill,
				Placeholder = "Nhập nội dung trả lại",
				PlaceholderColor = Color.FromHex("#8B8B8B"),
				HeightRequest = 150
			};
			TextNoiDung.SetBinding(Editor.TextProperty, "NoiDungPhanHoi");
			editorFrame.Content = TextNoiDung;
			popupStack.Children.Add(editorFrame);

			var returnButton = new Frame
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
			Grid.SetColumn(returnButton, 1);
			var returnTap = new TapGestureRecognizer { CommandParameter = "tuchoi" };
			returnTap.SetBinding(TapGestureRecognizer.CommandProperty, "PopupCommand");
			returnButton.GestureRecognizers.Add(returnTap);
			returnButton.Content = new Label
			{
				Text = "Trả lại",
				Style = (Style)Application.Current.Resources["LabelBold"],
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			popupStack.Children.Add(returnButton);

			returnPopup.Content = popupStack;
			contentLayout.Children.Add(returnPopup);

			rootGrid.Children.Add(contentLayout);

			var shimmer = new Layout_ListMain();
			shimmer.SetBinding(ShimmerLayout.IsBusyProperty, "IsLoadShimmer");
			shimmer.SetBinding(VisualElement.IsVisibleProperty, "IsLoadShimmer");
			rootGrid.Children.Add(shimmer);

			Content = rootGrid;
		}
	}
}

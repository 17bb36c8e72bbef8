/*
 * Builds the report page in code. A frame shows the bound GiaoViecItem's details and its task
 * files. Below it, a form has an editor bound to GiaoViecParams.NoiDungGiaoViec, a file list bound
 * to ListFileUpLoad and a send button. A file modal sits in the grid's second row, and a copy
 * modal shown by IsModalCopy covers everything. The page's own title styles are added to Resources
 * first, so the later FindResource lookups find them before falling back to the application's.
 */
using JalleVia.Converters;
using JalleVia.CustomCell.Partial;
using JalleVia.CustomRenderers;
using JalleVia.Effects;
using JalleVia.Views.Modal;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
	public partial class BaoCaoView : ContentPage
	{
		/// <summary>
		/// Held as a field because the content labels use it as a binding source, which lets them
		/// reach the page's BindingContext commands.
		/// </summary>
		private Frame listGiaoViec;
		private StackLayout lstFileGV;
		private CustomEditor TextMessage;
		private StackLayout listfile;
		private ModalTapTin_GiaoViec mdl_taptin;

		/// <summary>
		/// Resources is replaced before any FindResource call, so TitleLabel and TitleSpan resolve
		/// from the page.
		/// </summary>
		private void InitializeComponent()
		{
			var titleLabelStyle = new Style(typeof(Label));
			titleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
			titleLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });

			var titleSpanStyle = new Style(typeof(Span));
			titleSpanStyle.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = 18d });
			titleSpanStyle.Setters.Add(new Setter { Property = Span.FontAttributesProperty, Value = FontAttributes.Bold });

			Resources = new ResourceDictionary();
			Resources.Add("TitleLabel", titleLabelStyle);
			Resources.Add("TitleSpan", titleSpanStyle);

			Title = "Báo Cáo Giao Việc";

			listGiaoViec = new Frame { Style = (Style)FindResource("BoxStyle") };

			// Task content, tap shows more, long tap opens the copy modal
			var noiDungAndroid = new Label();
			noiDungAndroid.SetBinding(BindableObject.BindingContextProperty, "GiaoViecItem");
			noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
			noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
			noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");
			noiDungAndroid.FormattedText = CreateNoiDungText();
			noiDungAndroid.Effects.Add(new TappedAndLongTappedEffect());

			var noiDungIos = new Label();
			noiDungIos.SetBinding(BindableObject.BindingContextProperty, "GiaoViecItem");
			noiDungIos.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
			noiDungIos.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");
			noiDungIos.FormattedText = CreateNoiDungText();
			noiDungIos.Effects.Add(new TappedAndLongTappedEffect());
			var xemThemTap = new TapGestureRecognizer();
			xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
			noiDungIos.GestureRecognizers.Add(xemThemTap);

			var noiDungLabel = new OnPlatform<Label>();
			noiDungLabel.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = noiDungAndroid });
			noiDungLabel.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = noiDungIos });

			var thongTinStack = new StackLayout { Padding = new Thickness(10, 0) };
			thongTinStack.Children.Add((Label)noiDungLabel);

			// Assignment date
			var ngayGiaoLabel = new Label();
			ngayGiaoLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.NgayGiaoViec", converter: new CheckNullConverter()));
			var ngayGiaoText = new FormattedString();
			ngayGiaoText.Spans.Add(CreateBoldSpan("Ngày giao: "));
			var ngayGiaoSpan = new Span();
			ngayGiaoSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.NgayGiaoViec", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
			ngayGiaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
			ngayGiaoText.Spans.Add(ngayGiaoSpan);
			ngayGiaoLabel.FormattedText = ngayGiaoText;
			thongTinStack.Children.Add(ngayGiaoLabel);

			// Assigner
			var nguoiGiaoLabel = new Label();
			var nguoiGiaoText = new FormattedString();
			nguoiGiaoText.Spans.Add(CreateBoldSpan("Người giao: "));
			var nguoiGiaoSpan = new Span();
			nguoiGiaoSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiGiaoViec");
			nguoiGiaoText.Spans.Add(nguoiGiaoSpan);
			nguoiGiaoLabel.FormattedText = nguoiGiaoText;
			thongTinStack.Children.Add(nguoiGiaoLabel);

			// Followers
			var nguoiTheoDoiLabel = new Label();
			nguoiTheoDoiLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.TenNguoiTheoDoi", converter: new CheckNullConverter()));
			var nguoiTheoDoiText = new FormattedString();
			nguoiTheoDoiText.Spans.Add(CreateBoldSpan("Người theo dõi: "));
			var nguoiTheoDoiSpan = new Span();
			nguoiTheoDoiSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiTheoDoi");
			nguoiTheoDoiText.Spans.Add(nguoiTheoDoiSpan);
			nguoiTheoDoiLabel.FormattedText = nguoiTheoDoiText;
			thongTinStack.Children.Add(nguoiTheoDoiLabel);

			// Assignee
			var giaoChoLabel = new Label();
			var giaoChoText = new FormattedString();
			giaoChoText.Spans.Add(CreateBoldSpan("Giao cho: "));
			var giaoChoSpan = new Span();
			giaoChoSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiThucHien");
			giaoChoText.Spans.Add(giaoChoSpan);
			giaoChoLabel.FormattedText = giaoChoText;
			thongTinStack.Children.Add(giaoChoLabel);

			// Deadline
			var hanXuLyLabel = new Label();
			hanXuLyLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.HanXuLy", converter: new CheckNullConverter()));
			var hanXuLyText = new FormattedString();
			hanXuLyText.Spans.Add(CreateBoldSpan("Hạn xử lý: "));
			var hanXuLySpan = new Span();
			hanXuLySpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.HanXuLy", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
			hanXuLySpan.TextColor = (Color)FindResource("ColorRed");
			hanXuLyText.Spans.Add(hanXuLySpan);
			hanXuLyLabel.FormattedText = hanXuLyText;
			thongTinStack.Children.Add(hanXuLyLabel);

			// Report date
			var ngayBaoCaoLabel = new Label();
			ngayBaoCaoLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.NgayBaoCao", converter: new CheckNullConverter()));
			var ngayBaoCaoText = new FormattedString();
			ngayBaoCaoText.Spans.Add(CreateBoldSpan("Ngày báo cáo: "));
			var ngayBaoCaoSpan = new Span();
			ngayBaoCaoSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.NgayBaoCao", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
			ngayBaoCaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
			ngayBaoCaoText.Spans.Add(ngayBaoCaoSpan);
			ngayBaoCaoLabel.FormattedText = ngayBaoCaoText;
			thongTinStack.Children.Add(ngayBaoCaoLabel);

			// Report content
			var noiDungBaoCaoLabel = new Label();
			noiDungBaoCaoLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.NoiDungBaoCao", converter: new CheckNullConverter()));
			noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, "ClickOpenModalCopy");
			noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "GiaoViecItem.NoiDungBaoCao");
			noiDungBaoCaoLabel.Effects.Add(new TappedAndLongTappedEffect());
			var noiDungBaoCaoText = new FormattedString();
			noiDungBaoCaoText.Spans.Add(CreateBoldSpan("Nội dung báo cáo: "));
			var noiDungBaoCaoSpan = new Span();
			noiDungBaoCaoSpan.SetBinding(Span.TextProperty, "GiaoViecItem.NoiDungBaoCao");
			noiDungBaoCaoText.Spans.Add(noiDungBaoCaoSpan);
			noiDungBaoCaoLabel.FormattedText = noiDungBaoCaoText;
			thongTinStack.Children.Add(noiDungBaoCaoLabel);

			// Files of the task
			var fileGVStack = new StackLayout();
			fileGVStack.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.attachFileEntrys", converter: new CheckNullListObjConverter()));

			var fileGVGrid = new Grid { Margin = new Thickness(0, 3) };
			fileGVGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
			fileGVGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var attachIcon = new Label
			{
				Text = "attach_file",
				TextColor = Color.Gray,
				FontSize = 18,
				VerticalOptions = LayoutOptions.Center,
				FontFamily = (string)FindResource("MaterialIcons")
			};
			fileGVGrid.Children.Add(attachIcon);

			var tepGiaoViecLabel = new Label
			{
				Text = "Tệp giao việc",
				TextColor = (Color)FindResource("ColorBlue")
			};
			Grid.SetColumn(tepGiaoViecLabel, 1);
			var showListGVTap = new TapGestureRecognizer();
			showListGVTap.Tapped += ShowListGV_Tapped;
			tepGiaoViecLabel.GestureRecognizers.Add(showListGVTap);
			fileGVGrid.Children.Add(tepGiaoViecLabel);
			fileGVStack.Children.Add(fileGVGrid);

			lstFileGV = new StackLayout
			{
				IsVisible = false,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			lstFileGV.SetBinding(BindableLayout.ItemsSourceProperty, "GiaoViecItem.attachFileEntrys");
			BindableLayout.SetItemTemplate(lstFileGV, new DataTemplate(LoadFileGiaoViecTemplate));
			fileGVStack.Children.Add(lstFileGV);
			thongTinStack.Children.Add(fileGVStack);

			// Approval state
			var duyetBaoCaoLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Style = (Style)FindResource("LabelBold")
			};
			duyetBaoCaoLabel.SetBinding(Label.TextProperty, "GiaoViecItem.DuyetBaoCao");
			duyetBaoCaoLabel.SetBinding(Label.TextColorProperty, new Binding("GiaoViecItem.TinhTrangID", converter: new TrangThaiGVConverter()));
			thongTinStack.Children.Add(duyetBaoCaoLabel);

			var giaoViecStack = new StackLayout { Spacing = 0 };
			giaoViecStack.Children.Add(thongTinStack);
			listGiaoViec.Content = giaoViecStack;

			// Report form
			var baoCaoStack = new StackLayout();
			baoCaoStack.Children.Add(new Label
			{
				Text = "Nội dung báo cáo",
				Style = (Style)FindResource("TitleLabel")
			});

			TextMessage = new CustomEditor
			{
				HorizontalOptions = LayoutOptions.Fill,
				Placeholder = "Nhập nội dung giao việc ...",
				PlaceholderColor = Color.FromHex("#8B8B8B"),
				HeightRequest = 150
			};
			TextMessage.SetBinding(Editor.TextProperty, "GiaoViecParams.NoiDungGiaoViec");
			baoCaoStack.Children.Add(TextMessage);

			var fileStack = new StackLayout();
			var chonFileStack = new StackLayout { Orientation = StackOrientation.Horizontal };

			var chonFileFrame = new Frame
			{
				Padding = new Thickness(0),
				BackgroundColor = (Color)FindResource("ColorPrimaryHome"),
				WidthRequest = 36,
				HeightRequest = 36,
				CornerRadius = 18,
				HasShadow = Device.RuntimePlatform == Device.Android
			};
			var chonFileFrameTap = new TapGestureRecognizer();
			chonFileFrameTap.Tapped += click_Chonfile;
			chonFileFrame.GestureRecognizers.Add(chonFileFrameTap);
			chonFileFrame.Content = new Image
			{
				Source = ImageSource.FromFile("ic_plus_white.png"),
				WidthRequest = 24,
				HeightRequest = 24,
				HorizontalOptions = LayoutOptions.Center
			};
			chonFileStack.Children.Add(chonFileFrame);

			var tepDinhKemLabel = new Label
			{
				Text = "Tệp đính kèm: ",
				Style = (Style)FindResource("TitleLabel"),
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			var tepDinhKemTap = new TapGestureRecognizer();
			tepDinhKemTap.Tapped += click_Chonfile;
			tepDinhKemLabel.GestureRecognizers.Add(tepDinhKemTap);
			chonFileStack.Children.Add(tepDinhKemLabel);

			var helpImage = new Image
			{
				Source = ImageSource.FromFile("question.png"),
				WidthRequest = 24,
				HeightRequest = 24
			};
			var helpTap = new TapGestureRecognizer();
			helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandHelp");
			helpImage.GestureRecognizers.Add(helpTap);
			chonFileStack.Children.Add(helpImage);
			fileStack.Children.Add(chonFileStack);

			listfile = new StackLayout { Margin = new Thickness(10, 0) };
			listfile.SetBinding(BindableLayout.ItemsSourceProperty, "ListFileUpLoad");
			BindableLayout.SetItemTemplate(listfile, new DataTemplate(LoadFileUpLoadTemplate));
			fileStack.Children.Add(listfile);

			var guiBaoCaoButton = new Button
			{
				Text = "Gửi Báo Cáo",
				TextColor = Color.White,
				CornerRadius = 10,
				BackgroundColor = Color.FromHex("#11B909"),
				Padding = new Thickness(2)
			};
			guiBaoCaoButton.SetBinding(Button.CommandProperty, "GuiBaoCaoCommand");
			fileStack.Children.Add(guiBaoCaoButton);
			baoCaoStack.Children.Add(fileStack);

			var baoCaoFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(5),
				Content = baoCaoStack
			};
			Grid.SetRow(baoCaoFrame, 1);

			var contentGrid = new Grid();
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.Children.Add(listGiaoViec);
			contentGrid.Children.Add(baoCaoFrame);

			var scrollView = new ScrollView { Content = contentGrid };

			mdl_taptin = new ModalTapTin_GiaoViec { IsVisible = false };
			Grid.SetRow(mdl_taptin, 1);
			mdl_taptin.HideModalFile += click_HideModalFile;

			var mainGrid = new Grid();
			AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
			AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.Children.Add(scrollView);
			mainGrid.Children.Add(mdl_taptin);

			// Copy modal over the whole page
			var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
			modalCopy.SetBinding(IsVisibleProperty, "IsModalCopy");
			AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
			AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
			var closeModalCopyTap = new TapGestureRecognizer();
			closeModalCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
			modalCopy.GestureRecognizers.Add(closeModalCopyTap);

			var rootLayout = new AbsoluteLayout();
			rootLayout.Children.Add(mainGrid);
			rootLayout.Children.Add(modalCopy);

			Content = rootLayout;
		}

		/// <summary>
		/// Called once per platform label, so each label gets its own FormattedString. The spans
		/// bind against the label's BindingContext, which is GiaoViecItem, not the page.
		/// </summary>
		private FormattedString CreateNoiDungText()
		{
			var text = new FormattedString();
			text.Spans.Add(CreateBoldSpan("Nội dung: "));

			var noiDungSpan = new Span();
			noiDungSpan.SetBinding(Span.TextProperty, "noiDungRutGon");
			text.Spans.Add(noiDungSpan);

			// Bound rather than fixed, so the "more" text follows the item. ColorBlue is dynamic
			// and follows resource changes.
			var xemThemSpan = new Span();
			xemThemSpan.SetBinding(Span.TextProperty, "TextXemThem");
			xemThemSpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
			text.Spans.Add(xemThemSpan);

			return text;
		}

		/// <summary>
		/// SpanBold is not one of the page's added styles, so it comes from the application or is
		/// null.
		/// </summary>
		private Span CreateBoldSpan(string text)
		{
			return new Span
			{
				Style = (Style)FindResource("SpanBold"),
				Text = text
			};
		}

		/// <summary>
		/// Looks in the page's own Resources first, then the application's, and returns null when
		/// neither has the key. Casting null to Style or string passes, but unboxing it to Color
		/// throws.
		/// </summary>
		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}

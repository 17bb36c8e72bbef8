/*
 * Builds the task-assignment page in code: a frame showing the bound task's details and files, a
 * form for choosing staff, content, deadline and attachments, and overlay layers for the file
 * panel and copy modal, all wired to bound commands or this class's handlers.
 */
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout.CustomCell.Partial;
using JalleVia.Effects;
using JalleVia.Utilities;
using JalleVia.Views.Modal;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanCong : ContentPage
    {
        /// <summary>
        /// The space after the colon is a literal in the custom format, so values render with a
        /// leading space, e.g. " 14:30 05/03/2024".
        /// </summary>
        private const string DateTimeFormat = "{0: HH:mm dd/MM/yyyy}";

        /// <summary>
        /// Page resources are set before any FindResource call needing TitleLabel, and listGiaoViec
        /// exists before bindings use it as their source.
        /// </summary>
        private void InitializeComponent()
        {
            var titleLabelStyle = new Style(typeof(Label));
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });

            var titleSpanStyle = new Style(typeof(Span));
            titleSpanStyle.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = 18d });
            titleSpanStyle.Setters.Add(new Setter { Property = Span.FontAttributesProperty, Value = FontAttributes.Bold });

            var resources = new ResourceDictionary();
            resources.Add("TitleLabel", titleLabelStyle);
            resources.Add("TitleSpan", titleSpanStyle);
            Resources = resources;

            Title = "Phân Công Giao Việc";

            listGiaoViec = new Frame();
            lstFileGV = new StackLayout();
            TextMessage = new CustomEditor();
            listfile = new StackLayout();
            mdl_taptin = new ModalTapTin_GiaoViec();

            // Task details
            listGiaoViec.Style = FindResource<Style>("BoxStyle");

            var infoStack = new StackLayout { Padding = new Thickness(10, 0) };

            var androidContentLabel = new Label();
            androidContentLabel.SetBinding(BindableObject.BindingContextProperty, "GiaoViecItem");
            androidContentLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            androidContentLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            androidContentLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");
            var androidContentText = new FormattedString();
            androidContentText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Nội dung: " });
            var androidShortContent = new Span();
            androidShortContent.SetBinding(Span.TextProperty, "noiDungRutGon");
            androidContentText.Spans.Add(androidShortContent);
            var androidMoreSpan = new Span();
            androidMoreSpan.SetBinding(Span.TextProperty, "TextXemThem");
            androidMoreSpan.TextColor = FindResource<Color>("ColorBlue");
            androidContentText.Spans.Add(androidMoreSpan);
            androidContentLabel.FormattedText = androidContentText;
            androidContentLabel.Effects.Add(new TappedAndLongTappedEffect());

            var iosContentLabel = new Label();
            iosContentLabel.SetBinding(BindableObject.BindingContextProperty, "GiaoViecItem");
            iosContentLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            iosContentLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");
            var iosContentText = new FormattedString();
            iosContentText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Nội dung: " });
            var iosShortContent = new Span();
            iosShortContent.SetBinding(Span.TextProperty, "noiDungRutGon");
            iosContentText.Spans.Add(iosShortContent);
            var iosMoreSpan = new Span();
            iosMoreSpan.SetBinding(Span.TextProperty, "TextXemThem");
            iosMoreSpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            iosContentText.Spans.Add(iosMoreSpan);
            iosContentLabel.FormattedText = iosContentText;
            iosContentLabel.Effects.Add(new TappedAndLongTappedEffect());
            var iosMoreTap = new TapGestureRecognizer();
            iosMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            iosContentLabel.GestureRecognizers.Add(iosMoreTap);

            var contentLabel = new OnPlatform<Label>();
            contentLabel.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = androidContentLabel });
            contentLabel.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = iosContentLabel });
            infoStack.Children.Add((Label)contentLabel);

            var assignedDateLabel = new Label();
            assignedDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.NgayGiaoViec", converter: new CheckNullConverter()));
            var assignedDateText = new FormattedString();
            assignedDateText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Ngày giao: " });
            var assignedDateSpan = new Span();
            assignedDateSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.NgayGiaoViec", stringFormat: DateTimeFormat));
            assignedDateSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            assignedDateText.Spans.Add(assignedDateSpan);
            assignedDateLabel.FormattedText = assignedDateText;
            infoStack.Children.Add(assignedDateLabel);

            var assignerLabel = new Label();
            var assignerText = new FormattedString();
            assignerText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Người giao: " });
            var assignerSpan = new Span();
            assignerSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiGiaoViec");
            assignerText.Spans.Add(assignerSpan);
            assignerLabel.FormattedText = assignerText;
            infoStack.Children.Add(assignerLabel);

            var assigneeLabel = new Label();
            var assigneeText = new FormattedString();
            assigneeText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Giao cho: " });
            var assigneeSpan = new Span();
            assigneeSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiThucHien");
            assigneeText.Spans.Add(assigneeSpan);
            assigneeLabel.FormattedText = assigneeText;
            infoStack.Children.Add(assigneeLabel);

            var deadlineLabel = new Label();
            deadlineLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.HanXuLy", converter: new CheckNullConverter()));
            var deadlineText = new FormattedString();
            deadlineText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Hạn xử lý: " });
            var deadlineSpan = new Span();
            deadlineSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.HanXuLy", stringFormat: DateTimeFormat));
            deadlineSpan.TextColor = FindResource<Color>("ColorRed");
            deadlineText.Spans.Add(deadlineSpan);
            deadlineLabel.FormattedText = deadlineText;
            infoStack.Children.Add(deadlineLabel);

            var reportDateLabel = new Label();
            reportDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.NgayBaoCao", converter: new CheckNullConverter()));
            var reportDateText = new FormattedString();
            reportDateText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Ngày báo cáo: " });
            var reportDateSpan = new Span();
            reportDateSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.NgayBaoCao", stringFormat: DateTimeFormat));
            reportDateSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            reportDateText.Spans.Add(reportDateSpan);
            reportDateLabel.FormattedText = reportDateText;
            infoStack.Children.Add(reportDateLabel);

            var reportContentLabel = new Label();
            reportContentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.NoiDungBaoCao", converter: new CheckNullConverter()));
            reportContentLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, "ClickOpenModalCopy");
            reportContentLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "GiaoViecItem.NoiDungBaoCao");
            reportContentLabel.Effects.Add(new TappedAndLongTappedEffect());
            var reportContentText = new FormattedString();
            reportContentText.Spans.Add(new Span { Style = FindResource<Style>("SpanBold"), Text = "Nội dung báo cáo: " });
            var reportContentSpan = new Span();
            reportContentSpan.SetBinding(Span.TextProperty, "GiaoViecItem.NoiDungBaoCao");
            reportContentText.Spans.Add(reportContentSpan);
            reportContentLabel.FormattedText = reportContentText;
            infoStack.Children.Add(reportContentLabel);

            // Files of the task
            var taskFilesStack = new StackLayout();
            taskFilesStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.attachFileEntrys", converter: new CheckNullListObjConverter()));

            var taskFilesHeader = new Grid { Margin = new Thickness(0, 3) };
            taskFilesHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            taskFilesHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var attachIcon = new Label
            {
                Text = "attach_file",
                TextColor = Color.Gray,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = FindResource<string>("MaterialIcons")
            };
            taskFilesHeader.Children.Add(attachIcon);

            var taskFilesTitle = new Label { Text = "Tệp giao việc" };
            Grid.SetColumn(taskFilesTitle, 1);
            taskFilesTitle.TextColor = FindResource<Color>("ColorBlue");
            var taskFilesTap = new TapGestureRecognizer();
            taskFilesTap.Tapped += ShowListGV_Tapped;
            taskFilesTitle.GestureRecognizers.Add(taskFilesTap);
            taskFilesHeader.Children.Add(taskFilesTitle);
            taskFilesStack.Children.Add(taskFilesHeader);

            lstFileGV.SetBinding(BindableLayout.ItemsSourceProperty, "GiaoViecItem.attachFileEntrys");
            lstFileGV.IsVisible = false;
            lstFileGV.HorizontalOptions = LayoutOptions.FillAndExpand;
            var taskFileTemplateLoader = new ew
            {
                parentValues = new object[] { lstFileGV, taskFilesStack, infoStack, this },
                root = this
            };
            BindableLayout.SetItemTemplate(lstFileGV, new DataTemplate(taskFileTemplateLoader.LoadDataTemplate));
            taskFilesStack.Children.Add(lstFileGV);
            infoStack.Children.Add(taskFilesStack);

            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, "GiaoViecItem.DuyetBaoCao");
            statusLabel.HorizontalTextAlignment = TextAlignment.End;
            statusLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            statusLabel.Style = FindResource<Style>("LabelBold");
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("GiaoViecItem.TinhTrangID", converter: new TrangThaiGVConverter()));
            infoStack.Children.Add(statusLabel);

            var detailsStack = new StackLayout { Spacing = 0 };
            detailsStack.Children.Add(infoStack);
            listGiaoViec.Content = detailsStack;

            // Assignment form
            var formStack = new StackLayout();

            var chooseStaffStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightCyan
            };
            var chooseStaffTap = new TapGestureRecognizer();
            chooseStaffTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoListUser");
            chooseStaffStack.GestureRecognizers.Add(chooseStaffTap);

            chooseStaffStack.Children.Add(new Label
            {
                Text = "\uE7F0",
                FontSize = 25,
                FontFamily = FindResource<string>("MaterialIcons"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            var chooseStaffLabel = new Label();
            chooseStaffLabel.SetBinding(Label.TextProperty, "TextChonCanBo");
            chooseStaffLabel.Style = FindResource<Style>("TitleLabel");
            chooseStaffLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            chooseStaffStack.Children.Add(chooseStaffLabel);

            chooseStaffStack.Children.Add(new Label
            {
                Text = "\uE5C5",
                FontSize = 25,
                FontFamily = FindResource<string>("MaterialIcons"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });
            formStack.Children.Add(chooseStaffStack);

            formStack.Children.Add(new Label { Text = "Nội dung phân công", Style = FindResource<Style>("TitleLabel") });

            TextMessage.SetBinding(Editor.TextProperty, "GiaoViecParams.NoiDungGiaoViec");
            TextMessage.HorizontalOptions = LayoutOptions.Fill;
            TextMessage.Placeholder = "Nhập nội dung giao việc ...";
            TextMessage.PlaceholderColor = Color.FromHex("#8B8B8B");
            TextMessage.HeightRequest = 150;
            formStack.Children.Add(TextMessage);

            var deadlineGrid = new Grid();
            deadlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            deadlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            deadlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            deadlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            deadlineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            deadlineGrid.Children.Add(new Label
            {
                Text = "\uE616",
                FontSize = 20,
                FontFamily = FindResource<string>("MaterialIcons"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Green
            });

            var deadlineTitle = new Label
            {
                Text = "Hạn xử lý: ",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = FindResource<Style>("TitleLabel")
            };
            Grid.SetColumn(deadlineTitle, 1);
            deadlineGrid.Children.Add(deadlineTitle);

            var deadlineDatePicker = new DatePicker
            {
                HeightRequest = 45,
                WidthRequest = 110,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Format = "dd/MM/yyyy"
            };
            Grid.SetColumn(deadlineDatePicker, 2);
            deadlineDatePicker.SetBinding(DatePicker.DateProperty, "DateHanXuLy");
            deadlineGrid.Children.Add(deadlineDatePicker);

            var deadlineTimePicker = new TimePicker
            {
                HeightRequest = 45,
                WidthRequest = Device.RuntimePlatform == Device.iOS ? 65 : 55,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Format = "HH:mm"
            };
            Grid.SetColumn(deadlineTimePicker, 3);
            deadlineTimePicker.SetBinding(TimePicker.TimeProperty, "TimeHanXuLy");
            deadlineGrid.Children.Add(deadlineTimePicker);
            formStack.Children.Add(deadlineGrid);

            // Attachments
            var attachmentsStack = new StackLayout();
            var attachmentsHeader = new StackLayout { Orientation = StackOrientation.Horizontal };

            var addFileButton = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = FindResource<Color>("ColorPrimaryHome"),
                WidthRequest = 36,
                HeightRequest = 36,
                CornerRadius = 18f,
                HasShadow = Device.RuntimePlatform == Device.Android
            };
            var addFileTap = new TapGestureRecognizer();
            addFileTap.Tapped += click_Chonfile;
            addFileButton.GestureRecognizers.Add(addFileTap);
            addFileButton.Content = new Image
            {
                Source = "ic_plus_white.png",
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center
            };
            attachmentsHeader.Children.Add(addFileButton);

            var attachmentsTitle = new Label
            {
                Text = "Tệp đính kèm: ",
                Style = FindResource<Style>("TitleLabel"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var attachmentsTitleTap = new TapGestureRecognizer();
            attachmentsTitleTap.Tapped += click_Chonfile;
            attachmentsTitle.GestureRecognizers.Add(attachmentsTitleTap);
            attachmentsHeader.Children.Add(attachmentsTitle);

            var helpImage = new Image { Source = "question.png", WidthRequest = 24, HeightRequest = 24 };
            var helpTap = new TapGestureRecognizer();
            helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandHelp");
            helpImage.GestureRecognizers.Add(helpTap);
            attachmentsHeader.Children.Add(helpImage);
            attachmentsStack.Children.Add(attachmentsHeader);

            listfile.SetBinding(BindableLayout.ItemsSourceProperty, "ListFileUpLoad");
            listfile.Margin = new Thickness(10, 0);
            var uploadFileTemplateLoader = new ey
            {
                parentValues = new object[] { listfile, attachmentsStack, formStack, this },
                root = this
            };
            BindableLayout.SetItemTemplate(listfile, new DataTemplate(uploadFileTemplateLoader.LoadDataTemplate));
            attachmentsStack.Children.Add(listfile);

            var assignButton = new Button
            {
                Text = "Phân Công",
                TextColor = Color.White,
                CornerRadius = 10,
                BackgroundColor = Color.FromHex("#11B909"),
                Padding = new Thickness(2)
            };
            assignButton.SetBinding(Button.CommandProperty, "PhanCongCommand");
            attachmentsStack.Children.Add(assignButton);
            formStack.Children.Add(attachmentsStack);

            var formFrame = new Frame { HasShadow = false, Padding = new Thickness(5), Content = formStack };

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.Children.Add(listGiaoViec);
            Grid.SetRow(formFrame, 1);
            contentGrid.Children.Add(formFrame);

            var scrollView = new ScrollView { Content = contentGrid };

            var rootGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0, 0, 1, 1));
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Children.Add(scrollView);

            Grid.SetRow(mdl_taptin, 1);
            mdl_taptin.IsVisible = false;
            mdl_taptin.HideModalFile += click_HideModalFile;
            rootGrid.Children.Add(mdl_taptin);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(rootGrid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            var closeModalCopyTap = new TapGestureRecognizer();
            closeModalCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalCopyTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }

        /// <summary>
        /// Looks in page resources first, then application resources.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            // An absent key gives the type's default instead of throwing.
            return default(T);
        }
    }
}

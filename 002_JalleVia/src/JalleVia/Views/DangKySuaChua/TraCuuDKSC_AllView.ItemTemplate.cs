/*
 * Builds, in code, the row template for a list of repair registrations on TraCuuDKSC_AllView.
 * CreateDangKySuaChuaCell assembles a ViewCell whose Frame stacks an info grid, two attachment
 * sections, a status label and two action buttons, and the helper methods below build the repeated
 * pieces. Every element takes its values from the row item, while each command binds to a property
 * under BindingContext of listDKSC and receives the row item itself as its parameter. Styles,
 * fonts and colors come through FindResource, which tries the page's resources first and then the
 * application's.
 */
namespace JalleVia.Views.DangKySuaChua
{
    using System;
    using System.Runtime.CompilerServices;
    using JalleVia.Converters;
    using JalleVia.Converters.DKSC;
    using JalleVia.Effects;
    using FFImageLoading;
    using FFImageLoading.Cache;
    using FFImageLoading.Forms;
    using FFImageLoading.Transformations;
    using Microsoft.AppCenter.Crashes;
    using Newtonsoft.Json;
    using Plugin.FilePicker;
    using Plugin.FilePicker.Abstractions;
    using Plugin.Settings;
    using PushNotifyLocal.Plugin;
    using Syncfusion.DataSource;
    using Syncfusion.DataSource.Extensions;
    using Syncfusion.ListView;
    using Syncfusion.ListView.XForms;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    /// <summary>
    /// Class Tra cứu DKSC
    /// </summary>
    public partial class TraCuuDKSC_AllView : ContentPage
    {
        /// <summary>
        /// Tạo ô hiển thị một đăng ký sửa chữa trong danh sách
        /// </summary>
        private ViewCell CreateDangKySuaChuaCell()
        {
            // Every call builds a new cell and gives it its own NameScope, so the names
            // fileDinhKem and fileDinhKemXM registered further down stay unique per cell;
            // registering the same name twice in one scope throws, so a scope shared across rows
            // would fail on the second row.
            var cell = new ViewCell();
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);

            // Thông tin đăng ký
            var infoGrid = new Grid
            {
                Margin = new Thickness(0, -10, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // The text is a Material Icons ligature name, so it shows as an icon only when the
            // MaterialIcons resource resolves to that font; the -12 right margin pushes it past
            // the grid edge.
            var optionLabel = new Label
            {
                Text = "more_vert",
                TextColor = Color.Gray,
                FontSize = 35,
                Margin = new Thickness(0, 0, -12, 0),
                HorizontalTextAlignment = TextAlignment.End,
                FontFamily = (string)FindResource("MaterialIcons")
            };
            Grid.SetColumn(optionLabel, 1);
            // Visibility follows IsHideButton directly, with no converter, so a true value shows
            // the icon.
            optionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHideButton"));
            var optionTap = new TapGestureRecognizer();
            // The command comes from listDKSC's BindingContext rather than from the row item, and
            // the "." binding passes the item itself as the parameter; the buttons and file links
            // below use the same pattern.
            optionTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoOption", source: listDKSC));
            optionTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            optionLabel.GestureRecognizers.Add(optionTap);
            infoGrid.Children.Add(optionLabel);

            // Row 0, column 0, with no span, so the sender text wraps beside the option icon
            // rather than under it; the -6 bottom margin tightens the gap to the next row.
            var senderLabel = CreateCopyLabel("Người gửi: ", "TTNguoiGui", new Span());
            senderLabel.VerticalTextAlignment = TextAlignment.Center;
            senderLabel.Margin = new Thickness(0, 0, 0, -6);
            infoGrid.Children.Add(senderLabel);

            var addressLabel = CreateCopyLabel("Địa chỉ đăng ký: ", "TTVitri", new Span());
            Grid.SetRow(addressLabel, 1);
            Grid.SetColumnSpan(addressLabel, 2);
            infoGrid.Children.Add(addressLabel);

            var contentLabel = CreateCopyLabel("Nội dung gửi: ", "NoiDungDeNghi", new Span());
            Grid.SetRow(contentLabel, 2);
            Grid.SetColumnSpan(contentLabel, 2);
            infoGrid.Children.Add(contentLabel);

            var dateSpan = new Span { FontAttributes = FontAttributes.Bold };
            // The format keeps a space after the colon, so the text starts with a space, then
            // hours:minutes, then day/month/year in parentheses. This label is not built by
            // CreateCopyLabel, so the date has no copy command.
            dateSpan.SetBinding(Span.TextProperty, new Binding("NgayGui", stringFormat: "{0: HH:mm (dd/MM/yyyy)}"));
            // As a dynamic resource, this color follows later changes to ColorNgayNhan_ThongKe,
            // unlike the FindResource values, which are read once when the cell is built.
            dateSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var dateText = new FormattedString();
            dateText.Spans.Add(new Span { Text = "Ngày gửi: ", FontAttributes = FontAttributes.Bold });
            dateText.Spans.Add(dateSpan);
            var dateLabel = new Label { FormattedText = dateText };
            Grid.SetRow(dateLabel, 3);
            Grid.SetColumnSpan(dateLabel, 2);
            infoGrid.Children.Add(dateLabel);

            var appointmentLabel = CreateCopyLabel("Nội dung hẹn xác minh: ", "TTNoidungHenXacMinh",
                new Span { TextColor = Color.DarkOrange, FontAttributes = FontAttributes.Bold });
            Grid.SetRow(appointmentLabel, 4);
            Grid.SetColumnSpan(appointmentLabel, 2);
            // Whether the row shows depends on CheckNullConverter applied to NgayHenXacMinh, while
            // the text comes from TTNoidungHenXacMinh; the two are separate properties.
            appointmentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayHenXacMinh", converter: new CheckNullConverter()));
            infoGrid.Children.Add(appointmentLabel);

            var resultLabel = CreateCopyLabel("Kết quả xác minh: ", "TTNoidungXacMinh",
                new Span { FontAttributes = FontAttributes.Bold, TextColor = Color.Green });
            Grid.SetRow(resultLabel, 5);
            Grid.SetColumnSpan(resultLabel, 2);
            resultLabel.Margin = new Thickness(0, 0, 0, 10);
            // Visibility is driven by TenNguoiXacMinh through CheckNullConverter, not by the
            // displayed TTNoidungXacMinh; the 10 bottom margin separates this row from the
            // attachments.
            resultLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TenNguoiXacMinh", converter: new CheckNullConverter()));
            infoGrid.Children.Add(resultLabel);

            // Tệp đính kèm
            var fileSection = new Grid
            {
                Padding = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            // Column 0 is fixed at 30 for the icon; the link label's -12 left margin in column 1
            // pulls its text back toward the icon.
            var fileHeader = new Grid
            {
                Margin = new Thickness(0, 0, 0, -10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            fileHeader.Children.Add(CreateAttachIcon());
            // A tap both runs ClickShowFile on listDKSC's context and raises forceUpdateGrid,
            // because CreateFileLinkLabel attaches the handler next to the command.
            fileHeader.Children.Add(CreateFileLinkLabel("Tệp đính kèm", "BindingContext.ClickShowFile", forceUpdateGrid));
            fileSection.Children.Add(fileHeader);
            // The list takes its items from fileDinhKems and its visibility from IsShowItemFile,
            // so it toggles on its own; this header has no visibility binding and is always shown.
            var fileDinhKem = CreateFileFlexLayout("fileDinhKem", "IsShowItemFile", "fileDinhKems", CreateFileDinhKemTemplate());
            fileSection.Children.Add(fileDinhKem);

            // Tệp đính kèm đã xác minh
            var verifiedSection = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var verifiedHeader = new Grid
            {
                Margin = new Thickness(0, 5, 0, -5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // Unlike the first header, this one hides according to CheckLIST_FileConvert over
            // LstFileXacMinh; the list below binds the same collection but takes its visibility
            // from IsShowItemFile_XM.
            verifiedHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("LstFileXacMinh", converter: new CheckLIST_FileConvert()));
            verifiedHeader.Children.Add(CreateAttachIcon());
            // The same link builder as above, but a tap raises TapGestureRecognizer_Tapped and
            // runs ClickShowFile_XM.
            verifiedHeader.Children.Add(CreateFileLinkLabel("Tệp đính kèm đã xác minh", "BindingContext.ClickShowFile_XM", TapGestureRecognizer_Tapped));
            verifiedSection.Children.Add(verifiedHeader);
            var fileDinhKemXM = CreateFileFlexLayout("fileDinhKemXM", "IsShowItemFile_XM", "LstFileXacMinh", CreateFileXacMinhTemplate());
            verifiedSection.Children.Add(fileDinhKemXM);

            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fileDinhKem", fileDinhKem);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fileDinhKemXM", fileDinhKemXM);

            // Tình trạng
            var statusLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            statusLabel.SetBinding(Label.TextProperty, new Binding("TenTinhTrang"));
            // Wording and color come from different properties: TenTinhTrang for the text, and
            // IDTinhTrang through CheckColorTinhTrangConvert for the color.
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("IDTinhTrang", converter: new CheckColorTinhTrangConvert()));

            // Nút chức năng
            var buttonGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(40) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // Only columns 3 and 4 of the five Auto columns hold buttons; empty Auto columns size
            // to zero apart from the column spacing, so both buttons sit at the right of the
            // end-aligned grid.
            buttonGrid.Children.Add(CreateActionButton("Trao đổi", 3, "BindingContext.GoChat"));
            buttonGrid.Children.Add(CreateActionButton("Chi tiết", 4, "BindingContext.GoChiTiet"));

            // With Spacing 0, every vertical gap comes from the children's own margins; children
            // are added top to bottom in the order below.
            var stack = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0
            };
            stack.Children.Add(infoGrid);
            stack.Children.Add(fileSection);
            stack.Children.Add(verifiedSection);
            stack.Children.Add(statusLabel);
            stack.Children.Add(buttonGrid);

            // If neither dictionary holds BoxStyle, FindResource returns null and the frame has no
            // style beyond the padding and shadow set here.
            var frame = new Frame
            {
                Style = (Style)FindResource("BoxStyle"),
                Padding = new Thickness(10),
                HasShadow = false,
                Content = stack
            };

            cell.View = frame;
            return cell;
        }

        /// <summary>
        /// Nhãn thông tin, nhấn giữ để sao chép nội dung
        /// </summary>
        private Label CreateCopyLabel(string title, string path, Span valueSpan)
        {
            var label = new Label();
            // The effect's command binds to listDKSC's context, and its parameter binds to the
            // same path as the value span, so the command gets the raw bound value without the
            // title.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listDKSC));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding(path));
            label.Effects.Add(new TappedAndLongTappedEffect());

            // Only Text is bound on the caller's span, so color and weight set by the caller are
            // kept; every call site passes a newly created span.
            valueSpan.SetBinding(Span.TextProperty, new Binding(path));
            var text = new FormattedString();
            // The title is a fixed bold span, so only the second span changes with the item.
            text.Spans.Add(new Span { Text = title, FontAttributes = FontAttributes.Bold });
            text.Spans.Add(valueSpan);
            label.FormattedText = text;
            return label;
        }

        private Label CreateAttachIcon()
        {
            // Another Material Icons ligature name; the -3 left margin aligns it with the labels
            // above.
            return new Label
            {
                Text = "attach_file",
                TextColor = Color.Gray,
                Margin = new Thickness(-3, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)FindResource("MaterialIcons")
            };
        }

        private Label CreateFileLinkLabel(string text, string commandPath, EventHandler tapped)
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(-12, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)FindResource("ColorBlue")
            };
            // Always placed in column 1, so callers need a header grid with the icon in column 0.
            Grid.SetColumn(label, 1);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listDKSC));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // The handler is added alongside the bound command, so a single tap triggers both.
            tap.Tapped += tapped;
            label.GestureRecognizers.Add(tap);
            return label;
        }

        private FlexLayout CreateFileFlexLayout(string name, string visiblePath, string itemsPath, DataTemplate itemTemplate)
        {
            // StyleId carries the same name that CreateDangKySuaChuaCell registers in the cell's
            // name scope.
            var layout = new FlexLayout
            {
                StyleId = name,
                Margin = new Thickness(10, 0, 0, 0),
                Direction = FlexDirection.Column,
                JustifyContent = FlexJustify.Start,
                AlignItems = FlexAlignItems.Start,
                AlignContent = FlexAlignContent.Start,
                Padding = new Thickness(8)
            };
            // Row 1 of the section grid, below the header in row 0.
            Grid.SetRow(layout, 1);
            layout.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath));
            // BindableLayout creates one child from itemTemplate for each item in the bound
            // collection and stacks them in a column; a null collection leaves it with no
            // children.
            layout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(itemsPath));
            BindableLayout.SetItemTemplate(layout, itemTemplate);
            return layout;
        }

        private Button CreateActionButton(string text, int column, string commandPath)
        {
            var button = new Button
            {
                Text = text,
                CornerRadius = 5,
                TextColor = Color.Black,
                BorderColor = Color.Black,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                BorderWidth = 1,
                Padding = new Thickness(2)
            };
            // column picks the slot in the five-column button grid, whose single 40-high row sets
            // the button height.
            Grid.SetColumn(button, column);
            // The command resolves on listDKSC's context and gets the row item as its parameter,
            // like the other commands.
            button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: listDKSC));
            button.SetBinding(Button.CommandParameterProperty, new Binding("."));
            return button;
        }

        /// <summary>
        /// The page's own Resources are searched first, so a page key hides an application key of
        /// the same name. A missing key returns null: casting that to string or Style gives null,
        /// but the (Color) cast in CreateFileLinkLabel requires ColorBlue to exist, because
        /// unboxing null to a value type throws.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // The null checks make the lookup fall through to null instead of throwing when there
            // is no current application or dictionary.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

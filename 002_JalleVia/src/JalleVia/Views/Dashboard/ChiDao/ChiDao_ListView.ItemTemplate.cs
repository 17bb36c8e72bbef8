/*
 * Builds the row template for a list of items in code: each row is a framed grid of bound labels,
 * a bindable attachment list, and a green footer holding assignee and status text plus two icon
 * buttons. Display values bind to the row item. Copy and navigation commands bind to the
 * BindingContext of root.listIso, so the list's view model handles them and receives the item, or
 * one of its field values, as the parameter. Resources are looked up in the page's dictionary
 * first and then in the application's. root must be set before LoadDataTemplate runs, because the
 * helpers dereference it.
 */
using System;
using JalleVia.Converters;
using JalleVia.Effects;
using JalleVia.ViewModels.Dashboard.ChiDao;
using JalleVia.Views.Menu;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.ChiDao
{
    public partial class ChiDao_ListView : ContentPage
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Page that supplies listIso as the command binding source and whose Resources are
            /// searched first; the attachment loader is given the same page.
            /// </summary>
            internal ChiDao_ListView root;
            internal object[] parentValues;

            /// <summary>
            /// Returns a new ViewCell for every item, with grid rows laid out as: 0 number, 1 to 6
            /// captioned fields, 7 attachments, 8 footer.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var numberLabel = new Label
                {
                    Margin = new Thickness(10, 5, 10, 0),
                    TextColor = (Color)FindResource("ColorRed"),
                    Style = (Style)FindResource("LabelBold")
                };
                numberLabel.SetBinding(Label.TextProperty, "soKyHieuGoc");
                // The command parameter is bound to the soKyHieuGoc value, so a tap sends that
                // text to ClickOpenModalCopy rather than sending the whole item.
                AddCopyCommand(numberLabel, "soKyHieuGoc");
                numberLabel.Effects.Add(new TappedAndLongTappedEffect());

                // The date row is built with hideWhenEmpty set to false, so it stays visible when
                // ngayPhatHanh is empty; rows 2 to 6 hide themselves through CheckNullConverter.
                var dateLabel = CreateFieldLabel(1, "Ngày văn bản: ", "ngayPhatHanh", false);
                var fieldLabel = CreateFieldLabel(2, "Tên lĩnh vực: ", "tenLinhVuc", true);
                var typeLabel = CreateFieldLabel(3, "Loại văn bản: ", "tenLoaiVanBan", true);

                var deadlineLabel = CreateFieldLabel(4, "Hạn xử lý: ", "hanXuLy", true);
                // Index 1 is the bound value span, because CreateFieldLabel adds the caption span
                // first; only the deadline value is coloured red, not its caption.
                deadlineLabel.FormattedText.Spans[1].SetDynamicResource(Span.TextColorProperty, "ColorRed");

                var summaryLabel = CreateFieldLabel(5, "Trích yếu: ", "trichYeu", true);
                AddCopyCommand(summaryLabel, "trichYeu");

                var contentLabel = CreateFieldLabel(6, "Nội dung: ", "noiDung", true);
                AddCopyCommand(contentLabel, "noiDung");

                var attachments = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#EEEEEE")
                };
                // Each entry of tepTinDinhKem becomes a child view built by
                // AttachmentTemplateLoader, which receives the same root so its bindings can reach
                // the page.
                attachments.SetBinding(BindableLayout.ItemsSourceProperty, "tepTinDinhKem");
                Grid.SetRow(attachments, 7);
                var attachmentLoader = new AttachmentTemplateLoader { root = root };
                BindableLayout.SetItemTemplate(attachments, new DataTemplate(attachmentLoader.LoadDataTemplate));

                var assigneeSpan = new Span
                {
                    TextColor = Color.White,
                    Style = (Style)FindResource("SpanBold")
                };
                assigneeSpan.SetBinding(Span.TextProperty, "tenNguoiThucHien");
                var statusSpan = new Span { TextColor = Color.White };
                // The status is wrapped around the name, for example "X" becomes " (X )" and
                // follows the bold assignee name in the same label.
                statusSpan.SetBinding(Span.TextProperty, "tenTinhTrang", stringFormat: " ({0} )");
                var assigneeLabel = new Label
                {
                    Margin = new Thickness(10, 0),
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FormattedText = new FormattedString { Spans = { assigneeSpan, statusSpan } }
                };

                // Column 1; the detail button goes to column 2. Both send the whole row item to
                // commands found on listIso's BindingContext.
                var chatButton = CreateActionButton(1, "\uF2B6", "BindingContext.GoChat");
                chatButton.VerticalOptions = LayoutOptions.FillAndExpand;
                var detailButton = CreateActionButton(2, "\uF378", "BindingContext.GoChiTiet");

                // Column 0 stretches for the assignee label, which has no column set and so
                // defaults to 0. Columns 1 and 2 are fixed at 45, matching the footer row height.
                var footerGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(45) },
                        new ColumnDefinition { Width = new GridLength(45) }
                    }
                };
                footerGrid.Children.Add(assigneeLabel);
                footerGrid.Children.Add(chatButton);
                footerGrid.Children.Add(detailButton);

                var footer = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 0,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.FromHex("#81C784"),
                    Content = footerGrid
                };
                Grid.SetRow(footer, 8);

                // Eight auto-sized rows (0 to 7) are followed by a fixed 45-unit row 8 for the
                // footer, so the footer keeps its height even when hidden rows above collapse.
                var grid = new Grid { RowSpacing = 5 };
                for (int row = 0; row < 8; row++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
                grid.Children.Add(numberLabel);
                grid.Children.Add(dateLabel);
                grid.Children.Add(fieldLabel);
                grid.Children.Add(typeLabel);
                grid.Children.Add(deadlineLabel);
                grid.Children.Add(summaryLabel);
                grid.Children.Add(contentLabel);
                grid.Children.Add(attachments);
                grid.Children.Add(footer);

                var frame = new Frame
                {
                    Style = (Style)FindResource("BoxStyle"),
                    Content = grid
                };

                return new ViewCell { View = frame };
            }

            /// <summary>
            /// Builds a label with a bold caption span and a value span bound to path. When
            /// hideWhenEmpty is set, IsVisible is bound to the same path through
            /// CheckNullConverter. The tap effect is added to every field label, but only those
            /// passed to AddCopyCommand get a command.
            /// </summary>
            private Label CreateFieldLabel(int row, string caption, string path, bool hideWhenEmpty)
            {
                var label = new Label { Margin = new Thickness(10, 0) };
                if (hideWhenEmpty)
                {
                    label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: new CheckNullConverter()));
                }
                Grid.SetRow(label, row);

                var captionSpan = new Span
                {
                    Text = caption,
                    Style = (Style)FindResource("SpanBold")
                };
                var valueSpan = new Span();
                valueSpan.SetBinding(Span.TextProperty, path);
                label.FormattedText = new FormattedString { Spans = { captionSpan, valueSpan } };

                label.Effects.Add(new TappedAndLongTappedEffect());
                return label;
            }

            private void AddCopyCommand(BindableObject view, string parameterPath)
            {
                // The source is given explicitly because the cell's own BindingContext is the row
                // item, not the view model. The parameter path still resolves against the item.
                view.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: root.listIso));
                view.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, parameterPath);
            }

            private Button CreateActionButton(int column, string icon, string commandPath)
            {
                var button = new Button
                {
                    Margin = new Thickness(4),
                    Padding = new Thickness(0),
                    Text = icon,
                    FontFamily = (string)FindResource("IonIcons"),
                    FontSize = 24,
                    TextColor = Color.FromHex("#757575"),
                    BorderColor = Color.White,
                    BorderWidth = 1,
                    BackgroundColor = Color.FromHex("#E0E0E0")
                };
                Grid.SetColumn(button, column);
                button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: root.listIso));
                // "." binds the parameter to the row item itself.
                button.SetBinding(Button.CommandParameterProperty, ".");
                return button;
            }

            /// <summary>
            /// Page resources take precedence. If the page has no dictionary or lacks the key,
            /// lookup falls to the application dictionary's indexer, and callers cast the result to
            /// Color, Style or string.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}

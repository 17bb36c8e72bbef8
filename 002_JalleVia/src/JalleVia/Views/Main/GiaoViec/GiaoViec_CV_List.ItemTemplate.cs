/*
 * Builds, in code, the card shown for each row of the task list: a ViewCell wrapping a Frame that
 * holds a column of labels bound to the row's fields, two collapsible attachment sections, and a
 * row of three action buttons. LoadDataTemplate builds the whole tree, and its local helper
 * functions stamp out the repeated span, header and button shapes. Row data reaches each element
 * through its inherited BindingContext, while every command binding uses listGiaoViec as its
 * source, so commands resolve on the list's BindingContext. Styles, fonts and colours come from
 * FindResource, which checks parentValues before the application resources.
 */
using JalleVia.Converters;
using JalleVia.Effects;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalleVia.Views.Main.GiaoViec
{
    public partial class GiaoViec_CV_List : ContentPage
    {
        private sealed partial class GiaoViecItemTemplate
        {
            /// <summary>
            /// Acts as the factory for a DataTemplate, so it runs once per realised cell and
            /// returns a new, independent visual tree each time; nothing built here is shared
            /// between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();
                var content = new Frame();
                var cardLayout = new StackLayout();
                var infoLayout = new StackLayout();
                var fileGiaoViec = new StackLayout();
                var fileBaoCao = new StackLayout();
                // Captured by the local functions below as the Source of every command binding, so
                // a path such as "BindingContext.GoDetail" reads the list's BindingContext rather
                // than the row item.
                var listGiaoViec = root.listGiaoViec;

                // A fresh name scope per cell registers the two attachment containers under their
                // names, so lookups by name made from inside this cell find this row's instances
                // and not another row's.
                var namescopeProvider = new NameScope();
                NameScope.SetNameScope(viewCell, namescopeProvider);
                ((INameScope)namescopeProvider).RegisterName("fileGiaoViec", fileGiaoViec);
                // On a StackLayout created a few lines above, StyleId is still null here, so it
                // always ends up matching the registered name.
                if (fileGiaoViec.StyleId == null)
                {
                    fileGiaoViec.StyleId = "fileGiaoViec";
                }
                ((INameScope)namescopeProvider).RegisterName("fileBaoCao", fileBaoCao);
                if (fileBaoCao.StyleId == null)
                {
                    fileBaoCao.StyleId = "fileBaoCao";
                }

                // Resolves the style once, at build time, through FindResource; later changes to
                // the SpanBold resource do not reach spans already built.
                Span CreateBoldSpan(string text)
                {
                    var span = new Span();
                    span.Style = (Style)FindResource("SpanBold");
                    span.Text = text;
                    return span;
                }

                // A null stringFormat leaves the bound value unformatted; a non-null one is
                // applied as a composite format, for example "{0: HH:mm dd/MM/yyyy}".
                Span CreateBoundSpan(string path, string stringFormat = null)
                {
                    var span = new Span();
                    span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                    return span;
                }

                // Called once for each platform label, so each label gets its own span objects
                // instead of sharing one FormattedString instance.
                FormattedString CreateNoiDungText()
                {
                    var text = new FormattedString();
                    text.Spans.Add(CreateBoldSpan("Nội dung: "));
                    text.Spans.Add(CreateBoundSpan("noiDungRutGon"));
                    // SetDynamicResource, unlike FindResource, keeps following the ColorBlue
                    // resource, so the colour changes if that resource is replaced at runtime.
                    var xemThem = CreateBoundSpan("TextXemThem");
                    ((IDynamicResourceHandler)xemThem).SetDynamicResource(Span.TextColorProperty, "ColorBlue");
                    text.Spans.Add(xemThem);
                    return text;
                }

                // The header is a one-row grid: a 14-unit column for the icon and a star column
                // for the title. Tapping anywhere on it runs the named command and also fires
                // root.forceUpdateGrid.
                Grid CreateFileHeader(string title, string showCommandPath)
                {
                    var header = new Grid { Margin = new Thickness(0, 3) };
                    header.RowDefinitions.Add(new RowDefinition { Height = 25 });
                    header.ColumnDefinitions.Add(new ColumnDefinition { Width = 14 });
                    header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    var showTap = new TapGestureRecognizer();
                    showTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(showCommandPath, source: listGiaoViec));
                    // The path "." binds the parameter to the row item itself, so the command
                    // learns which row was tapped.
                    showTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    // Handlers are added once per built header, so each realised cell gets its own
                    // subscription to root.forceUpdateGrid.
                    showTap.Tapped += root.forceUpdateGrid;
                    header.GestureRecognizers.Add(showTap);

                    var icon = new Label
                    {
                        Text = "attach_file",
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.Gray,
                        FontSize = 18
                    };
                    // The icon text is drawn in the font found under the MaterialIcons key;
                    // without that font it would show the plain word.
                    icon.FontFamily = (string)FindResource("MaterialIcons");
                    header.Children.Add(icon);

                    var titleLabel = new Label
                    {
                        Text = title,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    // The icon needs no Grid.SetColumn call because it stays in column 0, the
                    // default.
                    Grid.SetColumn(titleLabel, 1);
                    titleLabel.TextColor = (Color)FindResource("ColorBlue");
                    header.Children.Add(titleLabel);

                    return header;
                }

                // Width is passed in so the three buttons can differ: 100, 100 and 80 units. The
                // Frame is made transparent with a grey border and zero padding so it reads as an
                // outlined button around a centred bold label.
                Frame CreateActionButton(string text, string commandPath, double width)
                {
                    var button = new Frame
                    {
                        HasShadow = false,
                        CornerRadius = 5f,
                        BorderColor = Color.Gray,
                        HeightRequest = 35,
                        WidthRequest = width,
                        BackgroundColor = Color.Transparent,
                        Padding = new Thickness(0)
                    };

                    // Like the header, this tap sends the row item as its parameter to a command
                    // on the list's BindingContext.
                    var tap = new TapGestureRecognizer();
                    tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listGiaoViec));
                    tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    button.GestureRecognizers.Add(tap);

                    var label = new Label { Text = text };
                    label.Style = (Style)FindResource("LabelBold");
                    label.VerticalOptions = LayoutOptions.CenterAndExpand;
                    label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    button.Content = label;

                    return button;
                }

                // Static lookups like this throw an InvalidCastException if the resource under the
                // key is not a Style.
                content.Style = (Style)FindResource("BoxStyle");
                cardLayout.Spacing = 0;
                infoLayout.Padding = new Thickness(10, 0);

                // On Android, both the short tap and the long tap go through
                // TappedAndLongTappedEffect: the short tap calls XemThemCommand with the row item,
                // and the long tap calls ClickOpenModalCopy with the row's NoiDungGiaoViec text.
                var androidContentLabel = new Label();
                androidContentLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                androidContentLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                androidContentLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                androidContentLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                androidContentLabel.FormattedText = CreateNoiDungText();
                androidContentLabel.Effects.Add(new TappedAndLongTappedEffect());

                // On iOS, only the long-tap command is bound on the effect; the short tap is
                // handled by the gesture recognizer added below.
                var iosContentLabel = new Label();
                iosContentLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                iosContentLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                iosContentLabel.FormattedText = CreateNoiDungText();
                iosContentLabel.Effects.Add(new TappedAndLongTappedEffect());
                var xemThemTap = new TapGestureRecognizer();
                xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // Besides running XemThemCommand, the tap also fires root.forceUpdateLabel; the
                // Android label wires nothing to that handler.
                xemThemTap.Tapped += root.forceUpdateLabel;
                iosContentLabel.GestureRecognizers.Add(xemThemTap);

                // OnPlatform picks the label whose Platform list contains the running platform
                // name, and the cast to Label yields that value, so only one of the two prepared
                // labels is added to the layout.
                var contentLabel = new OnPlatform<Label>();
                contentLabel.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidContentLabel });
                contentLabel.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosContentLabel });
                infoLayout.Children.Add((Label)contentLabel);

                var ngayGiaoLabel = new Label();
                // Row visibility is decided by CheckNullConverter applied to NgayGiaoViec, so this
                // line can disappear per item while its siblings stay.
                ngayGiaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
                var ngayGiaoText = new FormattedString();
                ngayGiaoText.Spans.Add(CreateBoldSpan("Ngày giao: "));
                // The space after the colon in the format string is kept as a literal, so a time
                // of 09:05 renders as " 09:05" followed by day/month/year, after the bold caption.
                var ngayGiao = CreateBoundSpan("NgayGiaoViec", "{0: HH:mm dd/MM/yyyy}");
                ((IDynamicResourceHandler)ngayGiao).SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
                ngayGiaoText.Spans.Add(ngayGiao);
                ngayGiaoLabel.FormattedText = ngayGiaoText;
                infoLayout.Children.Add(ngayGiaoLabel);

                var nguoiGiaoLabel = new Label();
                var nguoiGiaoText = new FormattedString();
                nguoiGiaoText.Spans.Add(CreateBoldSpan("Người giao: "));
                nguoiGiaoText.Spans.Add(CreateBoundSpan("TenNguoiGiaoViec"));
                nguoiGiaoLabel.FormattedText = nguoiGiaoText;
                infoLayout.Children.Add(nguoiGiaoLabel);

                var giaoChoLabel = new Label();
                var giaoChoText = new FormattedString();
                giaoChoText.Spans.Add(CreateBoldSpan("Giao cho: "));
                giaoChoText.Spans.Add(CreateBoundSpan("TenNguoiThucHien"));
                giaoChoLabel.FormattedText = giaoChoText;
                infoLayout.Children.Add(giaoChoLabel);

                var hanXuLyLabel = new Label();
                hanXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
                var hanXuLyText = new FormattedString();
                hanXuLyText.Spans.Add(CreateBoldSpan("Hạn xử lý: "));
                var hanXuLy = CreateBoundSpan("HanXuLy", "{0: HH:mm dd/MM/yyyy}");
                // Unboxing to the Color struct throws if FindResource returns null or a value of
                // another type, so the ColorRed resource must exist and hold a Color.
                hanXuLy.TextColor = (Color)FindResource("ColorRed");
                hanXuLyText.Spans.Add(hanXuLy);
                hanXuLyLabel.FormattedText = hanXuLyText;
                infoLayout.Children.Add(hanXuLyLabel);

                var ngayBaoCaoLabel = new Label();
                ngayBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
                var ngayBaoCaoText = new FormattedString();
                ngayBaoCaoText.Spans.Add(CreateBoldSpan("Ngày báo cáo: "));
                var ngayBaoCao = CreateBoundSpan("NgayBaoCao", "{0: HH:mm dd/MM/yyyy}");
                ((IDynamicResourceHandler)ngayBaoCao).SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
                ngayBaoCaoText.Spans.Add(ngayBaoCao);
                ngayBaoCaoLabel.FormattedText = ngayBaoCaoText;
                infoLayout.Children.Add(ngayBaoCaoLabel);

                var noiDungBaoCaoLabel = new Label();
                noiDungBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
                // Like the content label, a long tap here sends the shown text, NoiDungBaoCao, to
                // ClickOpenModalCopy.
                noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungBaoCao"));
                noiDungBaoCaoLabel.Effects.Add(new TappedAndLongTappedEffect());
                var noiDungBaoCaoText = new FormattedString();
                noiDungBaoCaoText.Spans.Add(CreateBoldSpan("Nội dung báo cáo: "));
                noiDungBaoCaoText.Spans.Add(CreateBoundSpan("NoiDungBaoCao"));
                noiDungBaoCaoLabel.FormattedText = noiDungBaoCaoText;
                infoLayout.Children.Add(noiDungBaoCaoLabel);

                var noiDungTraLaiLabel = new Label();
                // Unlike the other optional lines, visibility is keyed on TinhTrangID through
                // CheckTTTraLaiGiaoViecConverter rather than on whether the text itself is null.
                noiDungTraLaiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TinhTrangID", converter: new CheckTTTraLaiGiaoViecConverter()));
                noiDungTraLaiLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungTraLaiLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungTraLai"));
                noiDungTraLaiLabel.Effects.Add(new TappedAndLongTappedEffect());
                var noiDungTraLaiText = new FormattedString();
                noiDungTraLaiText.Spans.Add(CreateBoldSpan("Nội dung trả lại: "));
                noiDungTraLaiText.Spans.Add(CreateBoundSpan("NoiDungTraLai"));
                noiDungTraLaiLabel.FormattedText = noiDungTraLaiText;
                infoLayout.Children.Add(noiDungTraLaiLabel);

                // Two levels of visibility apply here: IsListFile shows or hides the whole
                // section, while IsShow on the inner list lets the header tap expand or collapse
                // the files.
                fileGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListFile"));
                fileGiaoViec.Children.Add(CreateFileHeader("Tệp giao việc", "BindingContext.ShowCommand"));
                var fileGiaoViecItems = new StackLayout();
                fileGiaoViecItems.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("attachFileEntrys"));
                fileGiaoViecItems.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow"));
                fileGiaoViecItems.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The nested template gets the same parentValues and root, so its resource lookups
                // follow the same parent chain as this card.
                var fileGiaoViecTemplate = new eh { parentValues = parentValues, root = root };
                // BindableLayout creates one child per entry in attachFileEntrys, calling the
                // nested LoadDataTemplate for each.
                BindableLayout.SetItemTemplate(fileGiaoViecItems, new DataTemplate(fileGiaoViecTemplate.LoadDataTemplate));
                fileGiaoViec.Children.Add(fileGiaoViecItems);
                infoLayout.Children.Add(fileGiaoViec);

                // Mirrors the section above but uses the _BC members: IsListFileBaoCao,
                // ShowCommand_BC, attachFileBaoCao and IsShow_BC.
                fileBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListFileBaoCao"));
                fileBaoCao.Children.Add(CreateFileHeader("Tệp báo cáo", "BindingContext.ShowCommand_BC"));
                var fileBaoCaoItems = new StackLayout();
                fileBaoCaoItems.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("attachFileBaoCao"));
                fileBaoCaoItems.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow_BC"));
                fileBaoCaoItems.HorizontalOptions = LayoutOptions.FillAndExpand;
                var fileBaoCaoTemplate = new ei { parentValues = parentValues, root = root };
                BindableLayout.SetItemTemplate(fileBaoCaoItems, new DataTemplate(fileBaoCaoTemplate.LoadDataTemplate));
                fileBaoCao.Children.Add(fileBaoCaoItems);
                infoLayout.Children.Add(fileBaoCao);

                var duyetBaoCaoLabel = new Label();
                duyetBaoCaoLabel.SetBinding(Label.TextProperty, new Binding("DuyetBaoCao"));
                duyetBaoCaoLabel.HorizontalTextAlignment = TextAlignment.End;
                duyetBaoCaoLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                duyetBaoCaoLabel.Style = (Style)FindResource("LabelBold");
                // Text comes from DuyetBaoCao, while the colour is derived separately from
                // TinhTrangID by TrangThaiGVConverter, so the two can change independently.
                duyetBaoCaoLabel.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
                infoLayout.Children.Add(duyetBaoCaoLabel);

                cardLayout.Children.Add(infoLayout);

                // Right-aligned horizontal strip; the 10-unit right margin matches infoLayout's
                // horizontal padding.
                var actionsLayout = new StackLayout
                {
                    Margin = new Thickness(0, 6, 10, 4),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // Each button binds its command to the list's BindingContext and passes the row
                // item as the parameter.
                actionsLayout.Children.Add(CreateActionButton("Báo cáo", "BindingContext.GoBaoCao", 100));
                actionsLayout.Children.Add(CreateActionButton("Trao đổi", "BindingContext.GoChat", 100));
                actionsLayout.Children.Add(CreateActionButton("Chi tiết", "BindingContext.GoDetail", 80));
                cardLayout.Children.Add(actionsLayout);

                // Assembly finishes by nesting cardLayout in the Frame and the Frame in the
                // ViewCell; the cell is returned as object to fit the DataTemplate factory
                // signature.
                content.Content = cardLayout;
                viewCell.View = content;
                return viewCell;
            }

            /// <summary>
            /// Walks parentValues in order and returns the first match from a VisualElement whose
            /// Resources dictionary holds the key, so nearer entries shadow farther ones and the
            /// application dictionary comes last. Entries that are not VisualElements, or that have
            /// null Resources, are skipped.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
                // Reached only when no parent had the key; the value is read directly from
                // Application.Current.Resources at call time, with no caching between calls.
                return Application.Current.Resources[key];
            }
        }
    }
}

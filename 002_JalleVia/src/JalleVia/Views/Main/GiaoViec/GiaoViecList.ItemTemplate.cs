/*
 * Builds in code the card shown for each row of the task-assignment list. The card holds the task
 * content, dates, people, report and returned text, two collapsible attachment lists and two
 * action buttons. LoadDataTemplate is the entry point, and it reads the enclosing page through
 * root, so root must be set before it runs. Command paths such as "BindingContext.GoChat" use the
 * page's "listGiaoViec" element as their source, so they resolve against the list's binding
 * context, while their parameter binds to "." and so gets the row's item. Helper methods build the
 * repeated pieces, and GetResource resolves styles, colors and fonts, preferring the page's
 * dictionary over the application's.
 */
using System;
using System.Collections.Generic;
using Prism.Navigation;
using Xamarin.Forms;
using JalleVia.Converters;
using JalleVia.Effects;
using JalleVia.Helpers;
using JalleVia.Models;
using JalleVia.Resources;
using JalleVia.Services;
using JalleVia.Services.Cache;
using JalleVia.Services.Cache.Tables;
using JalleVia.Services.Models;
using JalleVia.ViewModels;
using Microsoft.AppCenter.Crashes;
using Plugin.FileManager;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    /// <summary>
    /// Xu ly danh sach giao viec
    /// </summary>
    public partial class GiaoViecList : ContentPage
    {
        private sealed partial class GiaoViecItemTemplate
        {
            /// <summary>
            /// Each call returns a new ViewCell with its own views and name scope, so rows share no
            /// view instances. Every helper called here reads root through GetResource, so root
            /// must be non-null.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Every command binding below uses this object as its source, so those command
                // paths reach the list's BindingContext rather than the row item.
                object listGiaoViec = root.FindByName<object>("listGiaoViec");

                var cell = new ViewCell();
                // A name scope attached to this cell lets the two attachment stacks be registered
                // by name for this row alone.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);

                var fileGiaoViec = new StackLayout();
                var fileBaoCao = new StackLayout();
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fileGiaoViec", fileGiaoViec);
                // Copies the registered name into StyleId, but only when it is still null, so an
                // existing value is kept.
                if (fileGiaoViec.StyleId == null)
                {
                    fileGiaoViec.StyleId = "fileGiaoViec";
                }
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fileBaoCao", fileBaoCao);
                if (fileBaoCao.StyleId == null)
                {
                    fileBaoCao.StyleId = "fileBaoCao";
                }

                var box = new Frame { Style = (Style)GetResource("BoxStyle") };
                var container = new StackLayout { Spacing = 0 };
                var content = new StackLayout { Padding = new Thickness(10, 0) };

                // Noi dung giao viec (Android)
                var noiDungAndroid = new Label();
                // The Android label routes everything through the effect. TappedCommand runs
                // XemThemCommand with the whole item, and Command runs ClickOpenModalCopy with the
                // item's NoiDungGiaoViec text.
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                // Each platform label gets its own FormattedString from a separate
                // CreateNoiDungText call, so the two labels share no spans.
                noiDungAndroid.FormattedText = CreateNoiDungText();
                noiDungAndroid.Effects.Add(new TappedAndLongTappedEffect());

                // Noi dung giao viec (iOS)
                var noiDungIos = new Label();
                // The iOS label binds only the effect's Command. The XemThem action is attached as
                // a TapGestureRecognizer instead, which also raises root.forceUpdateLabel on each
                // tap.
                noiDungIos.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungIos.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                noiDungIos.FormattedText = CreateNoiDungText();
                noiDungIos.Effects.Add(new TappedAndLongTappedEffect());
                var xemThemTap = new TapGestureRecognizer();
                xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                xemThemTap.Tapped += root.forceUpdateLabel;
                noiDungIos.GestureRecognizers.Add(xemThemTap);

                // Only Android and iOS entries exist; the cast when adding to content yields the
                // label registered for the running platform.
                var noiDung = new OnPlatform<Label>();
                noiDung.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = noiDungAndroid });
                noiDung.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = noiDungIos });
                content.Children.Add((Label)noiDung);

                // The format string has a space after "{0:", so the rendered time starts with a
                // space after the title's own trailing space, for example "Ngày giao:  HH:mm
                // dd/MM/yyyy" filled in.
                var ngayGiao = CreateInfoLabel("Ngày giao: ", "NgayGiaoViec", "{0: HH:mm dd/MM/yyyy}", "ColorNgayNhan_ThongKe");
                // Visibility is bound to the same property as the value, passed through
                // CheckNullConverter.
                ngayGiao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
                content.Children.Add(ngayGiao);

                content.Children.Add(CreateInfoLabel("Người giao: ", "TenNguoiGiaoViec"));

                content.Children.Add(CreateInfoLabel("Giao cho: ", "TenNguoiThucHien"));

                var hanXuLy = CreateInfoLabel("Hạn xử lý: ", "HanXuLy", "{0: HH:mm dd/MM/yyyy}", "ColorRed");
                hanXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
                content.Children.Add(hanXuLy);

                var ngayBaoCao = CreateInfoLabel("Ngày báo cáo: ", "NgayBaoCao", "{0: HH:mm dd/MM/yyyy}", "ColorNgayNhan_ThongKe");
                ngayBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
                content.Children.Add(ngayBaoCao);

                // Unlike the other info rows, this one and the returned-text row also carry the
                // copy command on the effect, with their own text as parameter.
                var noiDungBaoCao = CreateInfoLabel("Nội dung báo cáo: ", "NoiDungBaoCao");
                noiDungBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
                noiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungBaoCao"));
                noiDungBaoCao.Effects.Add(new TappedAndLongTappedEffect());
                content.Children.Add(noiDungBaoCao);

                var noiDungTraLai = CreateInfoLabel("Nội dung trả lại: ", "NoiDungTraLai");
                // This row's visibility depends on TinhTrangID through
                // CheckTTTraLaiGiaoViecConverter, not on whether NoiDungTraLai has text.
                noiDungTraLai.SetBinding(VisualElement.IsVisibleProperty, new Binding("TinhTrangID", converter: new CheckTTTraLaiGiaoViecConverter()));
                noiDungTraLai.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungTraLai.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungTraLai"));
                noiDungTraLai.Effects.Add(new TappedAndLongTappedEffect());
                content.Children.Add(noiDungTraLai);

                // Tep giao viec
                fileGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListFile"));
                // The outer stack's visibility follows IsListFile, while the inner list follows
                // IsShow. The header therefore stays visible whenever the outer stack does, and
                // only the list beneath it is bound to IsShow.
                fileGiaoViec.Children.Add(CreateFileHeader("Tệp giao việc", "BindingContext.ShowCommand", listGiaoViec));
                var fileGiaoViecList = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                fileGiaoViecList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("attachFileEntrys"));
                fileGiaoViecList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow"));
                // A new nested template is made per row, and root is copied into it before
                // LoadDataTemplate is wrapped, because that method runs later for each attachment.
                var fileGiaoViecTemplate = new FileGiaoViecTemplate();
                fileGiaoViecTemplate.root = root;
                BindableLayout.SetItemTemplate(fileGiaoViecList, new DataTemplate(fileGiaoViecTemplate.LoadDataTemplate));
                fileGiaoViec.Children.Add(fileGiaoViecList);
                content.Children.Add(fileGiaoViec);

                // Tep bao cao
                fileBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListFileBaoCao"));
                // Mirrors the task-file block, with the _BC command and IsShow_BC flag and the
                // attachFileBaoCao collection.
                fileBaoCao.Children.Add(CreateFileHeader("Tệp báo cáo", "BindingContext.ShowCommand_BC", listGiaoViec));
                var fileBaoCaoList = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                fileBaoCaoList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("attachFileBaoCao"));
                fileBaoCaoList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow_BC"));
                var fileBaoCaoTemplate = new FileBaoCaoTemplate();
                fileBaoCaoTemplate.root = root;
                BindableLayout.SetItemTemplate(fileBaoCaoList, new DataTemplate(fileBaoCaoTemplate.LoadDataTemplate));
                fileBaoCao.Children.Add(fileBaoCaoList);
                content.Children.Add(fileBaoCao);

                var duyetBaoCao = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Style = (Style)GetResource("LabelBold")
                };
                duyetBaoCao.SetBinding(Label.TextProperty, new Binding("DuyetBaoCao"));
                // The text comes from DuyetBaoCao, but the color is chosen from TinhTrangID by
                // TrangThaiGVConverter.
                duyetBaoCao.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
                content.Children.Add(duyetBaoCao);

                container.Children.Add(content);

                var actions = new StackLayout
                {
                    Margin = new Thickness(0, 6, 10, 4),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // Only the "Trao đổi" frame gets FillAndExpand; "Chi tiết" keeps the frame's fixed
                // width request.
                var traoDoi = CreateActionFrame("Trao đổi", "BindingContext.GoChat", listGiaoViec);
                traoDoi.HorizontalOptions = LayoutOptions.FillAndExpand;
                actions.Children.Add(traoDoi);
                actions.Children.Add(CreateActionFrame("Chi tiết", "BindingContext.GoDetail", listGiaoViec));
                container.Children.Add(actions);

                box.Content = container;
                cell.View = box;
                return cell;
            }

            /// <summary>
            /// Builds three spans: a bold "Nội dung: " title, the shortened content bound to
            /// noiDungRutGon, and TextXemThem colored with ColorBlue.
            /// </summary>
            private FormattedString CreateNoiDungText()
            {
                var text = new FormattedString();
                text.Spans.Add(CreateTitleSpan("Nội dung: "));
                text.Spans.Add(CreateValueSpan("noiDungRutGon"));
                var xemThem = CreateValueSpan("TextXemThem");
                xemThem.TextColor = (Color)GetResource("ColorBlue");
                text.Spans.Add(xemThem);
                return text;
            }

            /// <summary>
            /// The row is a bold title span followed by a bound value span. A null stringFormat
            /// gives a plain binding, and a null colorKey leaves the span's default color.
            /// </summary>
            private Label CreateInfoLabel(string title, string path, string stringFormat = null, string colorKey = null)
            {
                var text = new FormattedString();
                text.Spans.Add(CreateTitleSpan(title));
                var value = CreateValueSpan(path, stringFormat);
                if (colorKey != null)
                {
                    value.TextColor = (Color)GetResource(colorKey);
                }
                text.Spans.Add(value);
                return new Label { FormattedText = text };
            }

            /// <summary>
            /// The title text is fixed, not bound; only its style comes from the SpanBold resource.
            /// </summary>
            private Span CreateTitleSpan(string text)
            {
                return new Span { Style = (Style)GetResource("SpanBold"), Text = text };
            }

            /// <summary>
            /// This method is static because it reads no resources, unlike the title span.
            /// </summary>
            private static Span CreateValueSpan(string path, string stringFormat = null)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                return span;
            }

            /// <summary>
            /// The grid has one 25-unit row, a 14-unit column for the icon and a star column for
            /// the title. The icon gets no Grid.SetColumn call, so it stays in column 0.
            /// </summary>
            private Grid CreateFileHeader(string title, string commandPath, object listGiaoViec)
            {
                var header = new Grid { Margin = new Thickness(0, 3) };
                header.RowDefinitions.Add(new RowDefinition { Height = 25 });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = 14 });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var tap = new TapGestureRecognizer();
                // The command path is resolved against the list element, and the parameter is the
                // row item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // Each tap also raises root.forceUpdateGrid, in addition to the bound command.
                tap.Tapped += root.forceUpdateGrid;
                header.GestureRecognizers.Add(tap);

                // "attach_file" is rendered as an icon by the MaterialIcons font resource, not
                // shown as plain text.
                var icon = new Label
                {
                    Text = "attach_file",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    FontSize = 18,
                    FontFamily = (string)GetResource("MaterialIcons")
                };
                header.Children.Add(icon);

                var titleLabel = new Label
                {
                    Text = title,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = (Color)GetResource("ColorBlue")
                };
                Grid.SetColumn(titleLabel, 1);
                header.Children.Add(titleLabel);

                return header;
            }

            /// <summary>
            /// Builds a transparent, gray-bordered button frame with requested size 100 by 35. Its
            /// tap runs the command at commandPath on the list's context with the row item as
            /// parameter, and unlike the headers it adds no page handler.
            /// </summary>
            private Frame CreateActionFrame(string text, string commandPath, object listGiaoViec)
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 5f,
                    BorderColor = Color.Gray,
                    HeightRequest = 35,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0)
                };

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                frame.Content = new Label
                {
                    Text = text,
                    Style = (Style)GetResource("LabelBold"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                return frame;
            }

            /// <summary>
            /// Looks in the page's dictionary first. If that dictionary is null or lacks the key,
            /// it falls back to the application's dictionary, whose indexer throws
            /// KeyNotFoundException when the key is missing there too. Callers cast the result
            /// directly, so a resource of the wrong type fails with an invalid cast.
            /// </summary>
            private object GetResource(string key)
            {
                // The null check lets a page without its own resources go straight to the
                // application dictionary.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}

/*
 * Builds, in code, the visual tree for one list item: a bordered card that shows an address and
 * two tappable count links, with a fixed-height action bar under it. LoadDataTemplate creates
 * every control new on each call, so each item gets its own tree and name scope. Item-level
 * bindings read properties of the item's own binding context. Commands and the map flag are bound
 * through the element named "kiemtrakhongphep", which FindReference locates by walking
 * parentValues. FindResource walks the same parentValues for fonts and colors and falls back to
 * application-wide resources.
 */
using JalleVia.Converters;
using QLXayDungModule.CommonsView;
using QLXayDungModule.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
        private sealed partial class UnpermittedItemTemplate
        {
            /// <summary>
            /// Returns the root Grid as an object. Every resource and reference lookup below runs
            /// during this call, so they see parentValues as it is at that moment.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Grid grid = new Grid();
                // A fresh scope per item lets the two link views be registered under the same
                // names in every item without clashing.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                // Outer row 0 sizes to the card's content. Row 1 is a fixed 45 units and holds the
                // action bar added at the end.
                RowDefinition rowDefinition = new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                };
                grid.RowDefinitions.Add(rowDefinition);
                RowDefinition rowDefinition2 = new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("45")
                };
                grid.RowDefinitions.Add(rowDefinition2);

                Frame frame = new Frame
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(5)
                };
                // Inner layout of the card: a 17-unit icon column beside a star column that takes
                // the remaining width. The Auto rows collapse to zero height when their content is
                // hidden.
                Grid group = new Grid
                {
                    RowSpacing = 0
                };
                ColumnDefinition columnDefinition = new ColumnDefinition
                {
                    Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("17")
                };
                group.ColumnDefinitions.Add(columnDefinition);
                ColumnDefinition columnDefinition2 = new ColumnDefinition
                {
                    Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
                };
                group.ColumnDefinitions.Add(columnDefinition2);
                RowDefinition rowDefinition3 = new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                };
                group.RowDefinitions.Add(rowDefinition3);
                RowDefinition rowDefinition4 = new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                };
                group.RowDefinitions.Add(rowDefinition4);
                RowDefinition rowDefinition5 = new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                };
                group.RowDefinitions.Add(rowDefinition5);
                RowDefinition rowDefinition6 = new RowDefinition
                {
                    Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
                };
                group.RowDefinitions.Add(rowDefinition6);

                // Sets no row or column, so it sits in cell (0,0), the narrow icon column. The
                // text is drawn as an icon only because of the MaterialIcons font assigned next.
                Label label = new Label {
                    FontSize = 18,
                    Text = "location_on",
                    VerticalOptions = LayoutOptions.Center
                };
                // The (string) cast requires the resource found under this key to be a string.
                label.FontFamily = (string)FindResource("MaterialIcons");
                group.Children.Add(label);

                // Cut off with an ellipsis after two lines, so a long address cannot push the
                // count rows down indefinitely.
                Label label2 = new Label {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2
                };
                label2.SetValue(Grid.ColumnProperty, 1);
                label2.SetBinding(Label.TextProperty, new Binding("DiaChi"));
                group.Children.Add(label2);

                // Registering the name in the item's own scope makes it findable with FindByName
                // from within this item's tree. StyleId is set only when it is still null, which
                // keeps any value the control's constructor may already have given it.
                TappedViewAnimation tappedViewAnimation = new TappedViewAnimation();
                nameScope.RegisterName("viewSoLuotPhanAnh", tappedViewAnimation);
                if (tappedViewAnimation.StyleId == null)
                {
                    tappedViewAnimation.StyleId = "viewSoLuotPhanAnh";
                }
                tappedViewAnimation.SetValue(Grid.RowProperty, 1);
                tappedViewAnimation.SetValue(Grid.ColumnSpanProperty, 2);
                // Thickness(10, 0) means 10 units left and right and none top and bottom.
                // ColumnSpan 2 lets the link start under the icon column.
                tappedViewAnimation.SetValue(View.MarginProperty, new Thickness(10, 0.0));
                // Path "BindingContext.…" on the "kiemtrakhongphep" element takes the command from
                // that element's context, not from the list item. The "." parameter binding then
                // passes the whole item to that command.
                tappedViewAnimation.SetBinding(TappedViewAnimation.CommandProperty, new Binding(
                    "BindingContext.XemListPhanAnh_VPXDKPCommand",
                    source: FindReference("kiemtrakhongphep")));
                tappedViewAnimation.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));
                // Visibility is derived from the count by CheckCountConverter. When it hides the
                // view, its Auto row shrinks to nothing.
                tappedViewAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "SoLuotPhanAnh",
                    converter: new CheckCountConverter()));
                // Three spans form one line: an icon glyph, a fixed underlined caption, then the
                // bound count. For example, with SoLuotPhanAnh = 3 the text reads as the icon
                // followed by "Số lượt phản ánh: 3".
                Label label3 = new Label();
                FormattedString formattedString = new FormattedString();
                Span span = new Span {
                    Text = "\ue88e"
                };
                span.FontFamily = (string)FindResource("MaterialIcons");
                // Unboxing to Color requires the resource under "ColorBlue" to actually be a Color
                // value.
                span.TextColor = (Color)FindResource("ColorBlue");
                span.FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("16");
                formattedString.Spans.Add(span);
                Span span2 = new Span {
                    Text = "Số lượt phản ánh: "
                };
                span2.TextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Underline");
                span2.TextColor = (Color)FindResource("ColorBlue");
                formattedString.Spans.Add(span2);
                Span span3 = new Span();
                span3.SetBinding(Span.TextProperty, new Binding("SoLuotPhanAnh"));
                span3.TextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Underline");
                span3.TextColor = (Color)FindResource("ColorBlue");
                formattedString.Spans.Add(span3);
                label3.SetValue(Label.FormattedTextProperty, formattedString);
                tappedViewAnimation.SetValue(ContentView.ContentProperty, label3);
                group.Children.Add(tappedViewAnimation);

                // Same construction as the first link, but on row 2, with the inspection count,
                // its own command and its own registered name.
                TappedViewAnimation tappedViewAnimation2 = new TappedViewAnimation();
                nameScope.RegisterName("viewThongTinKiemTra", tappedViewAnimation2);
                if (tappedViewAnimation2.StyleId == null)
                {
                    tappedViewAnimation2.StyleId = "viewThongTinKiemTra";
                }
                tappedViewAnimation2.SetValue(Grid.RowProperty, 2);
                tappedViewAnimation2.SetValue(Grid.ColumnSpanProperty, 2);
                tappedViewAnimation2.SetValue(View.MarginProperty, new Thickness(10, 0.0));
                tappedViewAnimation2.SetBinding(TappedViewAnimation.CommandProperty, new Binding(
                    "BindingContext.XemListKiemTra_VPXDKPCommand",
                    source: FindReference("kiemtrakhongphep")));
                tappedViewAnimation2.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));
                tappedViewAnimation2.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "SoLuotKiemTra",
                    converter: new CheckCountConverter()));
                Label label4 = new Label();
                FormattedString formattedString2 = new FormattedString();
                Span span4 = new Span {
                    Text = "\ue88e"
                };
                span4.FontFamily = (string)FindResource("MaterialIcons");
                span4.TextColor = (Color)FindResource("ColorBlue");
                span4.FontSize = (double) new FontSizeConverter().ConvertFromInvariantString("16");
                formattedString2.Spans.Add(span4);
                Span span5 = new Span {
                    Text = "Số lượt kiểm tra: "
                };
                span5.TextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Underline");
                span5.TextColor = (Color)FindResource("ColorBlue");
                formattedString2.Spans.Add(span5);
                Span span6 = new Span();
                span6.SetBinding(Span.TextProperty, new Binding("SoLuotKiemTra"));
                span6.TextDecorations = (TextDecorations)new TextDecorationConverter().ConvertFromInvariantString("Underline");
                span6.TextColor = (Color)FindResource("ColorBlue");
                formattedString2.Spans.Add(span6);
                label4.SetValue(Label.FormattedTextProperty, formattedString2);
                tappedViewAnimation2.SetValue(ContentView.ContentProperty, label4);
                group.Children.Add(tappedViewAnimation2);
                // The card's inner grid becomes the Frame's content. The frame is added to the
                // outer grid without a row, so it lands in row 0.
                frame.SetValue(ContentView.ContentProperty, group);
                grid.Children.Add(frame);

                // The action bar fills the 45-unit outer row. IsXuLy is fixed to false for every
                // item. The title comes from the item, the map flag and map command come from the
                // context of "kiemtrakhongphep", and "." again passes the item as the tap
                // parameter.
                CustomBarChucNang customBarChucNang = new CustomBarChucNang();
                customBarChucNang.SetValue(Grid.RowProperty, 1);
                customBarChucNang.SetBinding(CustomBarChucNang.Text_1Property, new Binding("TenTinhTrang"));
                customBarChucNang.SetValue(CustomBarChucNang.IsXuLyProperty, false);
                customBarChucNang.SetBinding(CustomBarChucNang.IsMapProperty, new Binding(
                    "BindingContext.IsKiemTraCongTrinh",
                    source: FindReference("kiemtrakhongphep")));
                customBarChucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, new Binding("."));
                customBarChucNang.SetBinding(CustomBarChucNang.GoMapCommandProperty, new Binding(
                    "BindingContext.GoMapXayDungKP_GG",
                    source: FindReference("kiemtrakhongphep")));
                grid.Children.Add(customBarChucNang);
                return grid;
            }

            /// <summary>
            /// Returns the first non-null match for the name, searching each Element in
            /// parentValues in order. Entries that are not Elements are skipped. It returns null
            /// when nothing matches, and the bindings above then receive null as their source.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is Element element)
                    {
                        object found = element.FindByName<object>(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// The first VisualElement in parentValues whose own Resources dictionary contains the
            /// key wins, so a closer-defined resource shadows one further along.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null
                        && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }
                // Reached only when no parent supplies the key. The application dictionary is then
                // indexed directly rather than probed with TryGetValue.
                return Application.Current.Resources[key];
            }
        }
    }
}

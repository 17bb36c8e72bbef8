/*
 * Builds, in code, a one-row Grid that displays a repair item through bindings on its
 * BindingContext. Column 0 holds a bold " + " marker, and column 1 holds two overlapping labels
 * whose FormattedString spans bind to TenHangMuc, GhiChu and, in the first label, ThamDinh and
 * NoiDungThamDinh. Each label's visibility comes from a converter applied to a bound property, so
 * which text shows depends on those converters.
 */
using System;

using JalleVia.Converters;
using JalleVia.Extensions.Templates.StyleTemplates;

using Xamarin.Forms;

namespace JalleVia.Extensions
{
    public partial class contruct_template : ContentView
    {
        private sealed partial class RepairItemTemplate
        {
            /// <summary>
            /// Creates a new Grid on every call, so each item gets its own controls and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // Auto widths and an Auto row height size the cell to its content.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var bulletLabel = new LabelStyle
                {
                    Text = " + ",
                    FontAttributes = FontAttributes.Bold
                };
                bulletLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TenHangMuc", converter: new CheckNullConverter()));
                grid.Children.Add(bulletLabel);

                var reviewedLabel = new LabelStyle();
                // Both text labels sit in column 1, row 0, so if both visibility converters return
                // true, the two texts render on top of each other.
                Grid.SetColumn(reviewedLabel, 1);
                reviewedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ThamDinh", converter: new CheckNullConverter()));

                var reviewedText = new FormattedString();

                var reviewedNameSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "Bold"
                };
                reviewedNameSpan.SetBinding(Span.TextProperty, new Binding("TenHangMuc"));
                reviewedText.Spans.Add(reviewedNameSpan);

                var reviewedNoteSpan = new Span();
                reviewedNoteSpan.SetBinding(Span.TextProperty, new Binding("GhiChu", stringFormat: " (Ghi chú: {0} )"));
                reviewedText.Spans.Add(reviewedNoteSpan);

                var resultSpan = new Span();
                // The converter runs before stringFormat, so its output fills {0}: a converter
                // result of X gives the text "-> KQ: X".
                resultSpan.SetBinding(Span.TextProperty, new Binding("ThamDinh", converter: new CheckKetQuaHangMucConverter(), stringFormat: "-> KQ: {0}"));
                // Text colour comes from a separate converter on the same ThamDinh value.
                resultSpan.SetBinding(Span.TextColorProperty, new Binding("ThamDinh", converter: new CheckColorHangMucConverter()));
                reviewedText.Spans.Add(resultSpan);

                var reviewContentSpan = new Span();
                reviewContentSpan.SetBinding(Span.TextProperty, new Binding("NoiDungThamDinh", stringFormat: " ({0})"));
                reviewedText.Spans.Add(reviewContentSpan);

                reviewedLabel.FormattedText = reviewedText;
                grid.Children.Add(reviewedLabel);

                var pendingLabel = new LabelStyle();
                Grid.SetColumn(pendingLabel, 1);
                pendingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ThamDinh", converter: new CheckNull_DaoNguocConverter()));

                var pendingText = new FormattedString();

                var pendingNameSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "Bold"
                };
                pendingNameSpan.SetBinding(Span.TextProperty, new Binding("TenHangMuc"));
                pendingText.Spans.Add(pendingNameSpan);

                // This literal span always shows the opening of the note, while the bound span
                // below supplies only the value and the closing bracket.
                pendingText.Spans.Add(new Span { Text = " ( Ghi chú: " });

                var pendingNoteSpan = new Span();
                pendingNoteSpan.SetBinding(Span.TextProperty, new Binding("GhiChu", stringFormat: "{0})"));
                pendingText.Spans.Add(pendingNoteSpan);

                pendingLabel.FormattedText = pendingText;
                grid.Children.Add(pendingLabel);

                // All bindings resolve against whatever BindingContext the returned grid later
                // receives.
                return grid;
            }
        }
    }
}

/*
 * Builds the row template for a card's attachments: each row is a three-column grid holding an
 * icon, a thin vertical separator and an underlined, italic file-name label. Tapping the label
 * runs the command found at BindingContext.TapTinDinhKiem on listIso and passes the row's own
 * bound item as the parameter. AttachmentTemplateLoader wraps the same builder so a row can be
 * produced on demand, and its root must be set before LoadDataTemplate is called.
 */
using JalleVia.InfiniteScrolling;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.ChiDao
{
    public partial class ChiDao_ListView : ContentPage
    {
        /// <summary>The attachment rows of a card, built by CreateAttachmentTemplate.</summary>
        private sealed class AttachmentTemplateLoader
        {
            /// <summary>
            /// The page whose CreateAttachmentTemplate is used; LoadDataTemplate throws a
            /// NullReferenceException while this is null.
            /// </summary>
            internal ChiDao_ListView root;

            /// <summary>
            /// Builds a new template on each call and returns one grid instantiated from it.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateAttachmentTemplate().CreateContent();
        }

        private DataTemplate CreateAttachmentTemplate()
        {
            // The factory runs once for each item the template is applied to, so every row gets
            // its own grid, label and gesture recognizer.
            DataTemplate loadDataTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid()
                {
                    Margin = new Thickness(10, 0, 0, 0),
                };

                // Column 0 is fixed at 30 units for the icon, column 1 sizes to the 1-wide
                // separator, and column 2 takes the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(30),
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = GridLength.Auto,
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });

                // Attachment icon
                Label attachmentIcon = new Label()
                {
                    Text = "attach_file",
                    FontFamily = (string)App.Current.Resources["MaterialIcons"],
                    TextColor = (Color)App.Current.Resources["ColorPrimary"],
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24,
                };

                // Added without coordinates, so the icon lands in row 0, column 0.
                grid.Children.Add(attachmentIcon);

                // Separator
                BoxView separator = new BoxView()
                {
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = new Color(0.8666666746139526, 0.8666666746139526, 0.8666666746139526, 1),
                };

                grid.Children.Add(separator, 1, 0);

                // Row label.
                Label rowLabel = new Label()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)App.Current.Resources["LabelNormal"],
                    TextDecorations = TextDecorations.Underline,
                    FontAttributes = FontAttributes.Italic,
                };
                rowLabel.SetBinding(Label.TextProperty, new Binding()
                {
                    Path = "tenTepTin",
                });

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The command is read from listIso's binding context rather than the row's,
                // because the row's BindingContext is the attachment item itself.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding()
                {
                    Source = listIso,
                    Path = "BindingContext.TapTinDinhKiem",
                });

                // Path "." binds to the whole row item, so the command receives the attachment
                // object and not only its tenTepTin value.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding()
                {
                    Path = ".",
                });

                rowLabel.GestureRecognizers.Add(tapGestureRecognizer);

                grid.Children.Add(rowLabel, 2, 0);

                return grid;
            });

            return loadDataTemplate;
        }
    }
}

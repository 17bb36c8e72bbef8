/*
 * Builds in code the row view for one file entry: a tappable container wrapping a two-column grid
 * with an icon glyph and the underlined file name. Tapping runs the ClickedCommand on the binding
 * context of root.detailXuLy and passes the row's own data item. root must be set before
 * LoadDataTemplate is called, because both the command binding and the font lookup read it.
 */
using Xamarin.Forms;
using QLXayDungModule.Controls;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD {
    public partial class LapQuyetDinhView : ContentPage {
        private sealed class FileQuyetDinhTemplate {
            internal LapQuyetDinhView root;

            internal object LoadDataTemplate() {
                var tappedView = new TappedViewAnimation();
                // The command comes from detailXuLy's BindingContext rather than from the row
                // item, so the row items don't need to carry the command.
                tappedView.SetBinding(TappedViewAnimation.CommandProperty, new Binding("BindingContext.ClickedCommand", source: root.detailXuLy));
                // The "." path passes the whole bound row item as the parameter.
                tappedView.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));

                var grid = new Grid();
                // A fixed 25-unit column holds the icon, and the star column gives the file name
                // the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var iconLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 20,
                    Text = "\ue226",
                    FontFamily = FindResource(root, "MaterialIcons") as string
                };
                grid.Children.Add(iconLabel);

                var fileNameLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextDecorations = TextDecorations.Underline
                };
                Grid.SetColumn(fileNameLabel, 1);
                // The file name is read from each row item's TenFile property.
                fileNameLabel.SetBinding(Label.TextProperty, new Binding("TenFile"));
                grid.Children.Add(fileNameLabel);

                tappedView.Content = grid;
                return tappedView;
            }

            /// <summary>
            /// Walks up from the element through its Parent chain, so the nearest VisualElement
            /// whose Resources contain the key wins. If none does, it falls back to the application
            /// resources, and returns null when the key is found nowhere.
            /// </summary>
            private static object FindResource(Element element, string key) {
                object value;
                for (var current = element; current != null; current = current.Parent) {
                    var visual = current as VisualElement;
                    if (visual != null && visual.Resources != null && visual.Resources.TryGetValue(key, out value))
                        return value;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}

/*
 * Builds, in code, the visual tree for one attachment row: a grid with a gray icon in a fixed
 * 14-unit column and the item's bound name filling the rest. Tapping the name runs the
 * TapTinDinhKiem command found on the owning page's listGiaoViec binding context, passing the row
 * item. The icon font is resolved by searching parentValues, then application resources.
 */
using System.Linq;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecTheoDoiListView : ContentPage
    {
        private sealed partial class ItemTemplates
        {
            internal sealed partial class AttachmentItemTemplate
            {
                internal object LoadDataTemplate()
                {
                    Grid grid = new Grid
                    {
                        Margin = new Thickness(10, 0, 0, 0)
                    };
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    // The icon has no column set, so it sits in column 0. If no MaterialIcons
                    // resource exists, the lookup returns null and the label keeps the default
                    // font.
                    Label iconLabel = new Label
                    {
                        Text = "attach_file",
                        TextColor = Color.Gray,
                        FontSize = 18,
                        VerticalOptions = LayoutOptions.Center,
                        FontFamily = (string)FindStaticResource("MaterialIcons")
                    };
                    grid.Children.Add(iconLabel);

                    Label nameLabel = new Label();
                    nameLabel.SetValue(Grid.ColumnProperty, 1);
                    nameLabel.SetBinding(Label.TextProperty, new Binding("name"));

                    // If no page is found, page?. yields a null binding source.
                    GiaoViecTheoDoiListView page = parentValues.OfType<GiaoViecTheoDoiListView>().FirstOrDefault();
                    TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                    tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: page?.listGiaoViec));
                    // "." binds to the row's own data item, so the command receives that
                    // attachment.
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    nameLabel.GestureRecognizers.Add(tapGesture);
                    grid.Children.Add(nameLabel);

                    return grid;
                }

                private object FindStaticResource(string key)
                {
                    // Parents are checked in enumeration order; the first match wins over
                    // application resources.
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                    if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    {
                        return appValue;
                    }
                    return null;
                }
            }
        }
    }
}

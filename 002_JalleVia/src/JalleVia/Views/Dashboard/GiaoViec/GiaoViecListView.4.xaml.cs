/*
 * Builds in code the visual tree for one attachment row in a list: a fixed-width icon glyph next
 * to the attachment's bound name, which runs a command when tapped. LoadDataTemplate creates the
 * grid and relies on two helpers that walk parentValues in order. One finds the font resource for
 * the icon, falling back to the application dictionary when no parent has the key. The other finds
 * a named element whose binding context supplies the tap command, returning null when no parent
 * scope holds the name.
 */
namespace JalleVia.Views.Dashboard.GiaoViec
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class GiaoViecListView : ContentPage
    {
        private sealed partial class ItemTemplates
        {
            internal sealed partial class AttachmentItemTemplate
            {
                internal object LoadDataTemplate()
                {
                    var grid1 = new Grid
                    {
                        Margin = new Thickness(10, 0, 0, 0)
                    };
                    // The row gets its own empty name scope, so names are resolved from the
                    // parents searched by FindByName rather than from this grid.
                    NameScope.SetNameScope(grid1, new NameScope());
                    // Column 0 is fixed at 14 units for the icon; label1 is added without a
                    // column, so it lands there, and the name takes the remaining width.
                    grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                    grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                    var label1 = new Label
                    {
                        Text = "attach_file",
                        TextColor = Color.Gray,
                        FontSize = 18,
                        VerticalOptions = LayoutOptions.Center,
                        FontFamily = FindResource("MaterialIcons") as string
                    };
                    grid1.Children.Add(label1);

                    var label2 = new Label();
                    Grid.SetColumn(label2, 1);
                    label2.SetBinding(Label.TextProperty, "name");

                    var tapgesturerecognizer1 = new TapGestureRecognizer();
                    // The command comes from the binding context of the element found as
                    // listGiaoViec, so every row shares that one command instead of one on the
                    // item.
                    tapgesturerecognizer1.SetBinding(TapGestureRecognizer.CommandProperty,
                        new Binding("BindingContext.TapTinDinhKiem", source: FindByName("listGiaoViec")));
                    // The path "." passes the row's own binding context, the attachment item, as
                    // the command parameter.
                    tapgesturerecognizer1.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    label2.GestureRecognizers.Add(tapgesturerecognizer1);
                    grid1.Children.Add(label2);

                    return grid1;
                }

                object FindByName(string name)
                {
                    if (parentValues == null)
                        return null;
                    foreach (var parent in parentValues)
                    {
                        if (parent is BindableObject bindable)
                        {
                            var scope = NameScope.GetNameScope(bindable);
                            var found = scope?.FindByName(name);
                            if (found != null)
                                return found;
                        }
                    }
                    return null;
                }

                object FindResource(string key)
                {
                    if (parentValues != null)
                    {
                        foreach (var parent in parentValues)
                        {
                            // The first parent holding the key wins, so a nearer parent's value
                            // overrides the application's.
                            if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                                return value;
                        }
                    }
                    if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                        return appValue;
                    return null;
                }
            }
        }
    }
}

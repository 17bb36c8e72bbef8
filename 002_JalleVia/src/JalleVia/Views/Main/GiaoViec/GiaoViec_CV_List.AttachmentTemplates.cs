/*
 * Builds in code the views for attachment rows shown inside the task list page. Each row is a grid
 * with a 14-unit icon column and a star-width column holding a label bound to the item's "name".
 * Tapping the name runs the "TapTinDinhKiem" command taken from the BindingContext of the page
 * element named "listGiaoViec", with the row's item as the parameter. The stacked template wraps
 * one row in a StackLayout, and the row template returns the bare grid.
 */
namespace JalleVia.Views.Main.GiaoViec
{
    using Xamarin.Forms;

    public partial class GiaoViec_CV_List : ContentPage
    {
        private sealed partial class TemplateLoaders
        {
            internal sealed class StackedAttachmentTemplate
            {
                internal object[] parentValues;
                internal GiaoViec_CV_List root;

                public StackedAttachmentTemplate()
                {
                }

                /// <summary>
                /// The caller must set root before this runs, because the row uses it for the font
                /// lookup and for the tap command source.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    var stack = new StackLayout();
                    stack.Children.Add(CreateAttachmentRow(root));
                    return stack;
                }
            }

            internal sealed class AttachmentRowTemplate
            {
                internal object[] parentValues;
                internal GiaoViec_CV_List root;

                public AttachmentRowTemplate()
                {
                }

                internal object LoadDataTemplate()
                {
                    return CreateAttachmentRow(root);
                }
            }

            private static Grid CreateAttachmentRow(GiaoViec_CV_List root)
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindResource(root, "MaterialIcons") as string
                };
                grid.Children.Add(icon);

                var name = new Label();
                // Column 1 is the star column, so the name fills the width left after the icon in
                // column 0.
                name.SetValue(Grid.ColumnProperty, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The row's own BindingContext is the attachment item, so the command is bound
                // through the list's BindingContext instead; with a null root the source is null.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: root?.FindByName<object>("listGiaoViec")));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                return grid;
            }

            /// <summary>
            /// Page resources are checked before application resources; null is returned when
            /// neither has the key.
            /// </summary>
            private static object FindResource(GiaoViec_CV_List root, string key)
            {
                if (root != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}

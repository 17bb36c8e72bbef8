/*
 * Loads this page's XAML at runtime and binds its named controls to fields, then builds the row
 * template for the attachment list. Each row shows an icon and the item's "name". Tapping the name
 * runs the TapTinDinhKiem command found on lstFileGV's binding context, passing the item as the
 * parameter.
 */
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{

    public partial class BaoCaoView : ContentPage
    {
        private void __InitComponentRuntime()
        {
            // The XAML must be loaded before the FindByName lookups, because the names only exist
            // once it has been loaded.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(BaoCaoView));

            listGiaoViec = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "listGiaoViec");
            lstFileGV = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "lstFileGV");
            TextMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::JalleVia.CustomRenderers.CustomEditor>(this, "TextMessage");
            listfile = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "listfile");
            mdl_taptin = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::JalleVia.Views.Modal.ModalTapTin_GiaoViec>(this, "mdl_taptin");
        }

        private DataTemplate CreateAttachmentTemplate()
        {
            // The factory runs once per item, so every row gets its own grid, labels and gesture
            // recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                // A fixed 14-unit column holds the icon, and the star column gives the file name
                // the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindStaticResource("MaterialIcons") as string
                };
                grid.Children.Add(icon);

                var fileName = new Label();
                Grid.SetColumn(fileName, 1);
                fileName.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The command comes from lstFileGV's BindingContext, not the row's, because each
                // row's BindingContext is the attachment item itself.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: lstFileGV));
                // "." binds the whole attachment item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                fileName.GestureRecognizers.Add(tap);
                grid.Children.Add(fileName);

                var layout = new StackLayout();
                layout.Children.Add(grid);
                return layout;
            });
        }

        private object FindStaticResource(string key)
        {
            object value;
            // Page resources are checked before application resources, so a page key wins over an
            // app key with the same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

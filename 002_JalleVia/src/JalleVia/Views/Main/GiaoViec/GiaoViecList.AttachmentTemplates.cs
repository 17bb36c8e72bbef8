/*
 * Builds, in code, the view for one attachment entry: a grid with a fixed icon column holding a
 * gray attachment glyph and a star column holding the attachment's name. Both builders bind the
 * name label to "name" on the item's binding context. They also attach a tap that runs the
 * TapTinDinhKiem command taken from listGiaoViec's BindingContext, passing the tapped item. The
 * row variant wraps the grid in a StackLayout, while the grid variant returns the grid itself as
 * the root.
 */
using JalleVia.CustomLayout.CustomPopup;
using JalleVia.Services.Actions;
using JalleVia.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecList : ContentPage
    {
        private object LoadAttachmentRowTemplate()
        {
            StackLayout container = new StackLayout();
            Grid grid = new Grid() { Margin = new Thickness(10, 0, 0, 0) };
            // Column 0 is a fixed 14 units wide and column 1 takes whatever width remains, so the
            // name never shifts the icon.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("14") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

            // The glyph shows as an icon only through the MaterialIcons font resource; the indexer
            // or cast throws if that resource is absent or not an OnPlatform<string>.
            Label iconTypeView = new Label { Text = "attach_file", TextColor = Color.Gray, FontSize = 18, VerticalOptions = LayoutOptions.Center, FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"] };
            grid.Children.Add(iconTypeView);

            Label contentView = new Label();
            contentView.SetValue(Grid.ColumnProperty, 1);
            contentView.SetBinding(Label.TextProperty, new Binding(path: "name"));

            TapGestureRecognizer tapped = new TapGestureRecognizer();
            // The source is the list, not the item, because the item's own context is the
            // attachment; the "." parameter then hands the command that attachment.
            tapped.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(path: "BindingContext.TapTinDinhKiem", source: listGiaoViec));
            tapped.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(path: "."));
            contentView.GestureRecognizers.Add(tapped);
            grid.Children.Add(contentView);
            container.Children.Add(grid);
            return container;
        }

        private object LoadAttachmentGridTemplate()
        {
            Grid grid = new Grid() { Margin = new Thickness(10, 0, 0, 0) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("14") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

            Label iconTypeView = new Label { Text = "attach_file", TextColor = Color.Gray, FontSize = 18, VerticalOptions = LayoutOptions.Center, FontFamily = (OnPlatform<string>)Application.Current.Resources["MaterialIcons"] };
            grid.Children.Add(iconTypeView);

            Label contentView = new Label();
            contentView.SetValue(Grid.ColumnProperty, 1);
            contentView.SetBinding(Label.TextProperty, new Binding(path: "name"));

            TapGestureRecognizer tapped = new TapGestureRecognizer();
            tapped.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(path: "BindingContext.TapTinDinhKiem", source: listGiaoViec));
            tapped.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(path: "."));
            contentView.GestureRecognizers.Add(tapped);
            grid.Children.Add(contentView);
            // Returning the grid directly gives one fewer layout level than the row template's
            // StackLayout root.
            return grid;
        }
    }
}

/*
 * Builds, in code, the row template for an attachment list: an icon glyph named attach_file next
 * to the item's name, where tapping the name runs a command. The icon's font is looked up first in
 * the page's resources and then in the application's.
 */
using JalleVia.Controls;
using JalleVia.CustomCell;
using JalleVia.CustomCell.Partial;
using JalleVia.Models;
using JalleVia.ViewModels;
using MediaManager;
using MediaManager.Playback;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecList_DBCView : ContentPage
    {
        private DataTemplate CreateAttachmentItemTemplate()
        {
            // The factory runs once for each displayed item, so every row gets its own controls
            // and its own gesture.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // If "MaterialIcons" is in neither resource dictionary, FontFamily is null and the
                // label keeps the default font.
                var iconLabel = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindStaticResource("MaterialIcons") as string
                };
                grid.Children.Add(iconLabel);

                var nameLabel = new Label();
                Grid.SetColumn(nameLabel, 1);
                // Binds to a property named exactly "name" on the item, because binding paths are
                // case-sensitive.
                nameLabel.SetBinding(Label.TextProperty, "name");

                var tapGesture = new TapGestureRecognizer();
                // The command comes from listGiaoViec's BindingContext, because the row's own
                // context is the attachment item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // Path "." passes the whole attachment item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                nameLabel.GestureRecognizers.Add(tapGesture);
                grid.Children.Add(nameLabel);

                var container = new StackLayout();
                container.Children.Add(grid);
                return container;
            });
        }

        /// <summary>
        /// Page resources win over application resources for the same key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

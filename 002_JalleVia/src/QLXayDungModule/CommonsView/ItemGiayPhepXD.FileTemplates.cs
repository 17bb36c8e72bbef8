/*
 * Builds the row templates for this view's file lists. Both variants share one grid layout, with a
 * download icon and a file name, and differ only in which tap handler they attach. Each row hands
 * its bound item to the handler through the tap's command parameter. The icon font is looked up by
 * walking this view's parents and then the application's resources.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QLXayDungModule.ViewModels;
using QLXayDungModule.Utils;
using Xamarin.Essentials;
using ShareUIXayDung.Utils;
using ShareUIXayDung.Services;
namespace QLXayDungModule.CommonsView{
    public partial class ItemGiayPhepXD : ContentView
    {
        private DataTemplate CreateFileBienBanTemplate()
        {
            return CreateFileItemTemplate(XemFileBienBan_Tapped);
        }

        private DataTemplate CreateFileQuyetDinhTemplate()
        {
            return CreateFileItemTemplate(XemFileQuyetDinh_Tapped);
        }

        private DataTemplate CreateFileItemTemplate(EventHandler tapped)
        {
            // The factory runs once per row, so every row gets its own grid and recognizer, and
            // all of them share the same handler.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(40, 0, 0, 0)
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                // Binding "." puts the row's whole item in CommandParameter, so the shared handler
                // can tell which file was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // A fixed 20-unit column holds the icon and the star column gives the rest of the
                // width to the name.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The font is resolved when the row is built; an unknown key yields null, leaving
                // the default font.
                var icon = new Label
                {
                    Text = "cloud_download",
                    FontFamily = GetStaticResource("MaterialIcons") as string,
                    TextColor = Color.Green,
                    VerticalOptions = LayoutOptions.Center
                };
                grid.Children.Add(icon);

                var fileName = new Label
                {
                    TextColor = Color.Green,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(fileName, 1);
                fileName.SetBinding(Label.TextProperty, new Binding(".", converter: new GetFileNameConverter()));
                grid.Children.Add(fileName);

                return grid;
            });
        }

        /// <summary>
        /// The nearest element holding the key wins over its ancestors, application resources come
        /// last, and null means no match anywhere.
        /// </summary>
        private object GetStaticResource(string key)
        {
            Element element = this;
            while (element != null)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
                // The walk ends at the root, whose Parent is null.
                element = element.Parent;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;
            return null;
        }
    }
}

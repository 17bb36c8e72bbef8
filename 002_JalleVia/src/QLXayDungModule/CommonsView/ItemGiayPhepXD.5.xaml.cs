/*
 * Builds in code a row template for a file list, where each row is a grid with a download icon and
 * the item's file name shown through GetFileNameConverter. Tapping a row raises
 * XemFileTHQuyetDinh_Tapped with that row's data item as the parameter.
 */
using QLXayDungModule.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        public ItemGiayPhepXD()
        {
            InitializeComponent();
        }

        internal DataTemplate CreateFileItemTemplate()
        {
            // The factory runs once per created row, so each row gets its own grid and gesture
            // recognizer.
            return new DataTemplate(LoadFileItem);
        }

        private object LoadFileItem()
        {
            var grid = new Grid
            {
                Margin = new Thickness(40, 0, 0, 0)
            };

            var tap = new TapGestureRecognizer();
            tap.Tapped += XemFileTHQuyetDinh_Tapped;
            // Binding to "." passes the row's BindingContext, which is the list item, so the
            // handler knows which file was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tap);

            // The icon stays in the default column 0, which is 20 units wide. The star column
            // gives the file name the rest of the width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Label
            {
                Text = "cloud_download",
                FontFamily = FindStringResource("MaterialIcons"),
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
        }

        private string FindStringResource(string key)
        {
            object value;
            // The view's own resources win over the application's. The method returns null if the
            // key is missing or the value is not a string.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as string;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as string;
            return null;
        }
    }
}

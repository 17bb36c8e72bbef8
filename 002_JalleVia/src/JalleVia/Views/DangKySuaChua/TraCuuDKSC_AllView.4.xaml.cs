/*
 * Builds the repair-registration lookup page and, in code, a list cell template for attached
 * files. Each cell shows a paperclip icon beside the file name, and tapping the name runs a
 * command from the list's view model with the tapped item.
 */
using Prism.Events;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Services;
using JalleVia.Converters.DKSC;
using JalleVia.Views.Modal;

namespace JalleVia.Views.DangKySuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuDKSC_AllView : ContentPage
    {
        public TraCuuDKSC_AllView ()
		{
			InitializeComponent ();
		}

        private DataTemplate CreateTapTinDinhKemTemplate()
        {
            // The factory runs each time a cell is needed, so every row gets its own grid, labels
            // and tap recognizer.
            return new DataTemplate(CreateTapTinDinhKemCell);
        }

        private object CreateTapTinDinhKemCell()
        {
            var grid = new Grid
            {
                Margin = new Thickness(10, 0, 0, 7)
            };
            // The fixed 30-unit column holds the icon, and the star column gives the file name the
            // rest of the width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var icon = new Label
            {
                Text = "attach_file",
                TextColor = Color.Gray,
                FontSize = 18,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = FindFontFamily("MaterialIcons")
            };
            grid.Children.Add(icon);

            var fileName = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(fileName, 1);
            fileName.SetBinding(Label.TextProperty, "IMGShow");

            var tap = new TapGestureRecognizer();
            // The cell's own context is the item, so the command is read from listDKSC's
            // BindingContext, while "." passes the tapped item as its parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.TapTinDinhKiem", source: listDKSC));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            fileName.GestureRecognizers.Add(tap);
            grid.Children.Add(fileName);

            return grid;
        }

        private string FindFontFamily(string key)
        {
            object value;
            // Page resources win over application resources, and a non-string match yields null,
            // leaving the default font.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as string;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as string;
            return null;
        }
    }
}

/*
 * Code-behind for the dashboard page. It loads the compiled XAML, then builds two templates in
 * code: a tappable event row and an empty list cell. The event row's label colour is looked up in
 * the page's resources first and the application's second.
 */
using JalleVia.Models.Main;
using JalleVia.Resource.Dictionary;
using JalleVia.ViewModels.Main;
using JalleVia.Views.Main.SubMain;
using JalleVia.Views.Main.YKienPhanAnh;
using PanCardView;
using Syncfusion.SfListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        public DashBoard()
        {
            InitializeComponent();
        }

        private DataTemplate CreateEventItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(10, 0)
                };

                var tapGesture = new TapGestureRecognizer();
                // The command comes from dashboardlst's BindingContext, not the row item, so every
                // row runs the same page-level XemThemCommand_Local; the tapped item itself is
                // passed as the parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.XemThemCommand_Local", source: dashboardlst));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(tapGesture);

                var startLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)FindStaticResource("ColorRed")
                };
                // Start is shown as hour and minute first, then day/month/year, separated by " -
                // ".
                startLabel.SetBinding(Label.TextProperty, new Binding("Start", stringFormat: "{0:HH:mm - dd/MM/yyyy}"));
                itemLayout.Children.Add(startLabel);

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                itemLayout.Children.Add(nameLabel);

                return itemLayout;
            });
        }

        private DataTemplate CreateEmptyCellTemplate()
        {
            // Each cell holds only an empty Grid, so rows using this template show no content.
            return new DataTemplate(() => new ViewCell { View = new Grid() });
        }

        private object FindStaticResource(string key)
        {
            // A key defined on the page overrides the same key in the application dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}

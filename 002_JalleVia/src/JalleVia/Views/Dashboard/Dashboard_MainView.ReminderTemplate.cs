/*
 * Builds in code the item template for a dashboard list. Each item is a tappable stack: a header
 * row with the notifications icon glyph and the formatted Start time, then a single truncated line
 * with Name. A tap sends the item itself to a command found on the binding context of
 * csel_nhacviec. The icon font and the bold style come from a lookup that checks page resources
 * before application resources.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views.Dashboard
{
    [DesignTimeVisible(false)]
    public partial class Dashboard_MainView : ContentPage
    {
        private DataTemplate CreateReminderItemTemplate()
        {
            // The factory runs once for each item the list shows, so every item gets its own view
            // tree and gesture recognizer.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0)
                };

                var tapGesture = new TapGestureRecognizer();
                // Each item's BindingContext is the data item itself, so the binding uses
                // csel_nhacviec as its source and follows that control's own BindingContext to
                // reach the command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.XemThemCommand_Local", source: csel_nhacviec));
                // The path "." passes the whole bound item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(tapGesture);

                var headerGrid = new Grid();
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var iconLabel = new Label
                {
                    Text = "notifications",
                    FontFamily = (string)ResolveResource("MaterialIcons"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromRgb(255, 127, 0)
                };
                headerGrid.Children.Add(iconLabel);

                var startLabel = new Label
                {
                    Style = (Style)ResolveResource("LabelBold"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(startLabel, 1);
                // Shows hours and minutes in 24-hour form, then day/month/year with zero-padded
                // day and month.
                startLabel.SetBinding(Label.TextProperty, new Binding("Start", stringFormat: "{0:HH:mm dd/MM/yyyy}"));
                headerGrid.Children.Add(startLabel);

                itemLayout.Children.Add(headerGrid);

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                itemLayout.Children.Add(nameLabel);

                return itemLayout;
            });
        }

        /// <summary>
        /// A key found in the page's resources wins over the same key in the application's
        /// resources. A key in neither gives null, and the casts at the call sites then yield a
        /// null font family or style.
        /// </summary>
        private object ResolveResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}

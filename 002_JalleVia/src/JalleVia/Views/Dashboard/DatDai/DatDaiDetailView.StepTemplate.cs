/*
 * Builds the cell for one entry of a timeline-style list in code. A 30-unit left column holds a
 * vertical line with a bullet image on it, and the right column stacks labels bound to the item's
 * processer, processDate and roleName properties. Each call returns a new ViewCell, whose bindings
 * resolve against the BindingContext that cell receives.
 */
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.DatDai
{
    public partial class DatDaiDetailView : ContentPage
    {
        object LoadQuaTrinhTemplate()
        {
            var viewCell = new ViewCell();

            var grid = new Grid() { ColumnSpacing = 0, RowSpacing = 10 };
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // The star row holds the content, and the fixed 5-unit row leaves a gap below it.
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(5, GridUnitType.Absolute) });

            var stackLayout = new StackLayout() { Spacing = 2, Margin = new Thickness(10, 0) };
            Grid.SetColumn(stackLayout, 1);
            var processer = new Label();
            // This text is drawn in the MaterialIcons font set on the next line, and its trailing
            // space keeps the icon apart from the bound name.
            var span1 = new Span() { TextColor = (Color)Application.Current.Resources["ColorBlue"], Text = "person " };
            span1.FontFamily = (string)Application.Current.Resources["MaterialIcons"];
            var span2 = new Span() { TextColor = (Color)Application.Current.Resources["ColorBlue"] };
            span2.SetBinding(Span.TextProperty, new Binding("processer"));
            var formattedText = new FormattedString();
            formattedText.Spans.Add(span1);
            formattedText.Spans.Add(span2);
            processer.FormattedText = formattedText;
            stackLayout.Children.Add(processer);

            var processDate = new Label();
            var span3 = new Span() { TextColor = (Color)Application.Current.Resources["ColorRed"], Text = "access_time " };
            span3.FontFamily = (string)Application.Current.Resources["MaterialIcons"];
            var span4 = new Span() { TextColor = (Color)Application.Current.Resources["ColorRed"] };
            // Shows the date as two-digit day, two-digit month and four-digit year.
            span4.SetBinding(Span.TextProperty, new Binding("processDate") { StringFormat = "{0:dd/MM/yyyy}" });
            var formattedText1 = new FormattedString();
            formattedText1.Spans.Add(span3);
            formattedText1.Spans.Add(span4);
            processDate.FormattedText = formattedText1;
            stackLayout.Children.Add(processDate);
            var role = new Label();
            role.SetBinding(Label.TextProperty, new Binding("roleName"));
            stackLayout.Children.Add(role);
            grid.Children.Add(stackLayout);

            // The 3-unit line is centred in the 30-unit column and spans both rows, so it runs
            // through the bottom gap to the cell's lower edge.
            var line = new BoxView() { BackgroundColor = Color.FromHex("#E4B6C3"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Fill, WidthRequest = 3 };
            Grid.SetRowSpan(line, 2);
            Grid.SetColumn(line, 0);
            grid.Children.Add(line);

            // The bullet is added after the line, so it is drawn on top of it, and StartAndExpand
            // pins it to the top of the column.
            var point = new Image() { VerticalOptions = LayoutOptions.StartAndExpand, Source = "Bullet.png" };
            Grid.SetColumn(point, 0);
            grid.Children.Add(point);

            viewCell.View = grid;

            return viewCell;
        }
    }
}

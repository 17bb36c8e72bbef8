/*
 * Builds a list row template for an attachment: a Material Icons glyph plus a name label whose tap
 * invokes a command from the page's list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_TP_ListView : ContentPage
    {
		// Row template for an attached file: icon plus tappable file name.
		private DataTemplate CreateTapTinDinhKemTemplate ()
		{
			// The factory lambda runs once per row, so each row gets its own grid, labels and
			// gesture recognizer.
			return new DataTemplate (() =>
			{
				var grid = new Grid { Margin = new Thickness (10, 0, 0, 0) };
				// The fixed 14-unit column holds the icon; the star column gives the name all
				// remaining width.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (14) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

				var iconLabel = new Label
				{
					Text = "attach_file",
					TextColor = Color.Gray,
					FontSize = 18,
					VerticalOptions = LayoutOptions.Center,
					FontFamily = (string)Application.Current.Resources["MaterialIcons"]
				};
				grid.Children.Add (iconLabel);

				var nameLabel = new Label ();
				Grid.SetColumn (nameLabel, 1);
				nameLabel.SetBinding (Label.TextProperty, "name");

				var tap = new TapGestureRecognizer ();
				// The row's BindingContext is the attachment item, so the command is read from
				// listGiaoViec's BindingContext instead; "." then passes the tapped item as the
				// parameter.
				tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.TapTinDinhKiem", source: listGiaoViec));
				tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
				nameLabel.GestureRecognizers.Add (tap);
				grid.Children.Add (nameLabel);

				var layout = new StackLayout ();
				layout.Children.Add (grid);
				return layout;
			});
		}
	}
}

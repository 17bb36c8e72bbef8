/*
 * Builds the dashboard's unit-and-quantity row view in code. It lays out a wrapping unit-name
 * label, which takes the remaining width, beside a fixed-width transparent button showing the
 * quantity. Both views get their values through bindings on the row's binding context.
 */
using Syncfusion.Data.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views.Main {
	public partial class DashBoard : ContentPage {
		private View LoadUnitQuantityTemplate() {
			var grid = new Grid {
				RowSpacing = 0d,
				ColumnSpacing = 0d
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
			// The quantity column is a fixed 150 units wide, so long unit names wrap instead of
			// pushing the button aside.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150d) });

			var unitLabel = new Label {
				LineBreakMode = LineBreakMode.WordWrap,
				FontSize = 14d,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			unitLabel.SetBinding(Label.TextProperty, new Binding("TenDonVi"));
			grid.Children.Add(unitLabel);

			var quantityButton = new Button();
			// Formats with grouping and up to three decimals, e.g. 1234.5 shows as "1,234.5" and 2
			// shows as "2" under comma-grouping cultures.
			quantityButton.SetBinding(Button.TextProperty, new Binding("SL", stringFormat: "{0:#,##0.###}"));
			quantityButton.TextColor = FindColorResource("ColorBlue");
			quantityButton.Padding = new Thickness(0d);
			quantityButton.FontSize = 16d;
			quantityButton.FontAttributes = FontAttributes.Bold;
			quantityButton.BorderRadius = 10;
			quantityButton.HeightRequest = 30d;
			Grid.SetColumn(quantityButton, 1);
			quantityButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
			quantityButton.VerticalOptions = LayoutOptions.Center;
			quantityButton.BackgroundColor = Color.Transparent;
			grid.Children.Add(quantityButton);

			return grid;
		}

		private Color FindColorResource(string key) {
			// Page resources are checked first. The application lookup throws if the key is absent
			// there too.
			if (Resources != null && Resources.TryGetValue(key, out var value)) {
				return (Color)value;
			}
			return (Color)Application.Current.Resources[key];
		}
	}
}

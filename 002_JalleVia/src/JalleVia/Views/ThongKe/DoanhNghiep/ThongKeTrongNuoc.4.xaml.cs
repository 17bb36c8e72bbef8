/*
 * A Xamarin.Forms page whose markup is compiled with the assembly, plus a static helper that
 * builds a list cell in code. The cell is a grid with four proportional columns of labels bound by
 * property name to the cell's binding context, and a one-unit-high divider row beneath them.
 */
using JalleVia.Models;
using JalleVia.ViewModels.ThongKe.DoanhNghiep;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.DoanhNghiep {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ThongKeTrongNuoc : ContentPage {
		public ThongKeTrongNuoc () {
			// Loads the compiled XAML; named elements from the markup are only usable after this
			// call.
			InitializeComponent ();
		}

		/// <summary>
		/// Each call builds a fresh grid, so every cell has its own labels and bindings.
		/// </summary>
		private static ViewCell CreateThongKeItemCell () {
			var grid = new Grid ();
			grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			// A fixed height of 1 makes the row, and the BoxView in it, render as a thin line.
			grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1) });
			// Star widths 2:1:1:1 split the width in fifths: at 400 units wide, the columns get
			// 160, 80, 80 and 80.
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) });
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });

			var loaiThongKe = new Label {
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness (0, 5)
			};
			Grid.SetColumn (loaiThongKe, 0);
			loaiThongKe.SetBinding (Label.TextProperty, "LoaiThongKe");
			grid.Children.Add (loaiThongKe);

			var tongVon = new Label {
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn (tongVon, 1);
			// Groups thousands and keeps up to three decimals, dropping trailing zeros: 1234567.5
			// shows as 1,234,567.5 with the current culture's separators.
			tongVon.SetBinding (Label.TextProperty, "TongVon", stringFormat: "{0:#,##0.###}");
			grid.Children.Add (tongVon);

			var tongVonNamTruoc = new Label {
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn (tongVonNamTruoc, 2);
			tongVonNamTruoc.SetBinding (Label.TextProperty, "TongVonNamTruoc", stringFormat: "{0:#,##0.###}");
			grid.Children.Add (tongVonNamTruoc);

			var tyLeVon = new Label {
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn (tyLeVon, 3);
			// No format is given, so the value shows as its plain string form.
			tyLeVon.SetBinding (Label.TextProperty, "TyLeVon");
			grid.Children.Add (tyLeVon);

			var divider = new BoxView {
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow (divider, 1);
			// Spanning all four columns makes the divider run the full width of the cell.
			Grid.SetColumnSpan (divider, 4);
			// A dynamic resource is read by key at runtime, so the color follows later changes to
			// that resource entry.
			divider.SetDynamicResource (VisualElement.BackgroundColorProperty, "ColorGreyBorder");
			grid.Children.Add (divider);

			return new ViewCell { View = grid };
		}
	}
}

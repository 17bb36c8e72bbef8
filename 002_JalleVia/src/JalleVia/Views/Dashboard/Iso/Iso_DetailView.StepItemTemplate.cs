/*
 * Builds the row cell for a list of process steps as a vertical timeline entry. A two-column grid
 * holds a narrow rail with a line and bullet on the left and the step's details as labelled text
 * on the right. The values come from bindings on the row item's tenBuoc, ngayNhanXuLy, nguoiXuLy,
 * thoiGianThucHien and soNgayXuLy properties. The completion line is shown or hidden through
 * CheckNullConverter, and its day count is coloured by NgayTreHanColorConverter.
 */
using JalleVia.Converters;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.Iso {
    public partial class Iso_DetailView : ContentPage {
		private sealed class StepItemTemplate {
			internal Iso_DetailView root;
			internal object[] parentValues;

			/// <summary>
			/// Each call builds a new control tree with no caching, so every row gets its own
			/// controls, and the bindings resolve against whatever BindingContext that cell
			/// receives.
			/// </summary>
			internal object LoadDataTemplate () {
				var grid = new Grid {
					ColumnSpacing = 0,
					RowSpacing = 10
				};
				// Column 0 is a fixed 30-unit rail for the timeline line and bullet, and column 1
				// takes the remaining width for the text.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (30) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Star });
				// The second row is only 5 units tall and holds no text; with RowSpacing 10 it
				// adds space below the details.
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (5) });

				var content = new StackLayout {
					Spacing = 2,
					Margin = new Thickness (10, 0)
				};
				Grid.SetColumn (content, 1);

				var taskTitle = new Span { Text = "Tên công việc: " };
				taskTitle.SetDynamicResource (Span.StyleProperty, "SpanBold");
				var taskValue = new Span ();
				taskValue.SetBinding (Span.TextProperty, new Binding ("tenBuoc"));
				var taskText = new FormattedString ();
				taskText.Spans.Add (taskTitle);
				taskText.Spans.Add (taskValue);
				content.Children.Add (new Label { FormattedText = taskText });

				var receivedTitle = new Span ();
				receivedTitle.SetDynamicResource (Span.StyleProperty, "SpanBold");
				receivedTitle.Text = "Ngày nhận: ";
				var receivedValue = new Span ();
				receivedValue.SetDynamicResource (Span.TextColorProperty, "ColorBlue");
				receivedValue.SetBinding (Span.TextProperty, new Binding ("ngayNhanXuLy"));
				var receivedText = new FormattedString ();
				receivedText.Spans.Add (receivedTitle);
				receivedText.Spans.Add (receivedValue);
				content.Children.Add (new Label { FormattedText = receivedText });

				var handlerTitle = new Span { Text = "Người xử lý: " };
				handlerTitle.SetDynamicResource (Span.StyleProperty, "SpanBold");
				var handlerValue = new Span ();
				handlerValue.SetBinding (Span.TextProperty, new Binding ("nguoiXuLy"));
				var handlerText = new FormattedString ();
				handlerText.Spans.Add (handlerTitle);
				handlerText.Spans.Add (handlerValue);
				content.Children.Add (new Label { FormattedText = handlerText });

				var completedLabel = new Label ();
				// Visibility of the whole completion label, including its title, comes from
				// passing thoiGianThucHien through CheckNullConverter.
				completedLabel.SetBinding (VisualElement.IsVisibleProperty, new Binding ("thoiGianThucHien", converter: new CheckNullConverter ()));
				var completedTitle = new Span { Text = "Ngày hoàn thành: " };
				completedTitle.SetDynamicResource (Span.StyleProperty, "SpanBold");
				var completedValue = new Span ();
				completedValue.SetBinding (Span.TextProperty, new Binding ("thoiGianThucHien"));
				completedValue.SetDynamicResource (Span.StyleProperty, "SpanBold");
				completedValue.SetDynamicResource (Span.TextColorProperty, "ColorBlue");
				var daysValue = new Span ();
				// The count is appended after the date in parentheses, so a soNgayXuLy of 3
				// renders as " (3)".
				daysValue.SetBinding (Span.TextProperty, new Binding ("soNgayXuLy", stringFormat: " ({0})"));
				daysValue.SetBinding (Span.TextColorProperty, new Binding ("soNgayXuLy", converter: new NgayTreHanColorConverter ()));
				var completedText = new FormattedString ();
				completedText.Spans.Add (completedTitle);
				completedText.Spans.Add (completedValue);
				completedText.Spans.Add (daysValue);
				completedLabel.FormattedText = completedText;
				content.Children.Add (completedLabel);

				grid.Children.Add (content);

				var timeline = new BoxView {
					BackgroundColor = Color.FromHex ("#E4B6C3"),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Fill,
					WidthRequest = 3
				};
				// Spanning both rows lets the line run through the spacer row as well as the
				// details row.
				Grid.SetRowSpan (timeline, 2);
				Grid.SetColumn (timeline, 0);
				grid.Children.Add (timeline);

				var bullet = new Image {
					VerticalOptions = LayoutOptions.StartAndExpand,
					Source = "Bullet.png"
				};
				Grid.SetColumn (bullet, 0);
				// It is added after the line, so it is drawn on top of it at the top of the rail.
				grid.Children.Add (bullet);

				return new ViewCell { View = grid };
			}
		}
	}
}

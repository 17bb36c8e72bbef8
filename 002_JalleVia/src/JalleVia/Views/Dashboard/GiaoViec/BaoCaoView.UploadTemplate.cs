/*
 * Builds the row template for a file list: each row is a four-column grid holding a file icon, the
 * bound file name, an upload spinner and a delete icon. Taps on the name and on the delete icon
 * run the XemFile and DeleteFile commands taken from the binding context of listfile, and pass the
 * tapped row's own item as the parameter. Each item supplies FileName and IsUpload.
 */
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.GiaoViec
{
	public partial class BaoCaoView : ContentPage
	{
		private DataTemplate LoadDataTemplate()
		{
			// The factory lambda runs for each row it creates, so every row gets its own grid,
			// labels and gesture recognizers.
			return new DataTemplate(() =>
			{
				Grid grid = new Grid
				{
					ColumnDefinitions =
					{
						new ColumnDefinition
						{
							// The icon column fits its content, the name column takes the
							// remaining width, and the last two columns are fixed at 25 units
							// each.
							Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto")
						},
						new ColumnDefinition
						{
							Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*")
						},
						new ColumnDefinition
						{
							Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("25")
						},
						new ColumnDefinition
						{
							Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("25")
						}
					}
				};

				Label fileIcon = new Label
				{
					Text = "\ue226",
					FontSize = 25.0,
					FontFamily = (string)FindResource("MaterialIcons"),
					TextColor = Color.Red,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				Grid.SetColumn(fileIcon, 0);
				grid.Children.Add(fileIcon);

				Label fileName = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				fileName.SetBinding(Label.TextProperty, new Binding("FileName"));
				Grid.SetColumn(fileName, 1);
				fileName.Style = (Style)FindResource("TitleLabel");
				TapGestureRecognizer openTap = new TapGestureRecognizer();
				// The row's BindingContext is the item, which has no XemFile command, so the
				// binding reads it from listfile's context instead.
				openTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemFile", source: listfile));
				// Binding "." passes the whole item to the command.
				openTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				fileName.GestureRecognizers.Add(openTap);
				grid.Children.Add(fileName);

				ActivityIndicator uploadIndicator = new ActivityIndicator
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Color = Color.Green
				};
				// Visibility and spinning both follow IsUpload, so the spinner appears only while
				// that item is uploading.
				uploadIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUpload"));
				uploadIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsUpload"));
				Grid.SetColumn(uploadIndicator, 2);
				grid.Children.Add(uploadIndicator);

				Label deleteIcon = new Label
				{
					Text = "\ue888",
					FontSize = 25.0,
					FontFamily = (string)FindResource("MaterialIcons"),
					TextColor = Color.Red,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				Grid.SetColumn(deleteIcon, 3);
				TapGestureRecognizer deleteTap = new TapGestureRecognizer();
				deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteFile", source: listfile));
				deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				deleteIcon.GestureRecognizers.Add(deleteTap);
				grid.Children.Add(deleteIcon);

				return grid;
			});
		}
	}
}

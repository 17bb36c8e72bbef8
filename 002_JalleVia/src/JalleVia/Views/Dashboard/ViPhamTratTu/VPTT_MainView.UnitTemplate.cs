/*
 * Builds, in code, the layout for one unit row in a list: a grid whose first row holds a name and
 * two tappable count cells, and whose second row is a thin separator line. Each count cell takes
 * its tap command from the binding context of the element named "listDonVi" on the owning page,
 * and passes the row's own item as the parameter. Styles, sizes and colors are looked up in the
 * page's resources first and the application's second. The root field must be set before
 * LoadDataTemplate runs, because both lookups search through it.
 */
using JalleVia.Converters;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.ViPhamTratTu {
    public partial class VPTT_MainView : ContentPage {
        private sealed partial class DonViTemplate {
            internal VPTT_MainView root;
            /// <summary>
            /// A new one-element array is built on each access; both lookup methods walk it in
            /// order.
            /// </summary>
            private object[] parentValues => new object[] { root };

            /// <summary>
            /// Each call returns a new grid, so every row gets its own controls and gesture
            /// recognizers.
            /// </summary>
            internal object LoadDataTemplate () {
                var grid = new Grid { Margin = new Thickness(8, 5, 8, 5) };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // This one-unit-high second row holds only the BoxView separator added at the end.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The two fixed 65-wide count columns stay aligned across rows, and the Star
                // column gives the name whatever width is left.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });

                var nameLabel = new Label { Margin = new Thickness(0) };
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                nameLabel.Style = (Style)FindResource("LabelNormal");
                nameLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(nameLabel);

                var conHanLayout = new StackLayout();
                Grid.SetColumn(conHanLayout, 1);
                var conHanTap = new TapGestureRecognizer();
                // The row's binding context is the item itself, so the command is read from the
                // list's BindingContext instead, and the "." binding below hands it the tapped
                // item.
                conHanTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoDanhSach_DonVi_CH", source: FindReference("listDonVi")));
                conHanTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                conHanLayout.GestureRecognizers.Add(conHanTap);
                var conHanLabel = new Label();
                conHanLabel.SetBinding(Label.TextProperty, "ConHan");
                // The converter gets "ch" here and "qh" in the other column, so one converter
                // class can color the two counts differently.
                conHanLabel.SetBinding(Label.TextColorProperty, new Binding("ConHan", converter: new TrangThaiColorConverter(), converterParameter: "ch"));
                conHanLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                conHanLabel.HorizontalTextAlignment = TextAlignment.End;
                conHanLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                conHanLabel.VerticalTextAlignment = TextAlignment.Center;
                conHanLabel.HeightRequest = 40d;
                conHanLabel.FontSize = (double)FindResource("SizeTitle_DB");
                conHanLayout.Children.Add(conHanLabel);
                grid.Children.Add(conHanLayout);

                var quaHanLayout = new StackLayout();
                Grid.SetColumn(quaHanLayout, 2);
                var quaHanTap = new TapGestureRecognizer();
                quaHanTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoDanhSach_DonVi_QH", source: FindReference("listDonVi")));
                quaHanTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                quaHanLayout.GestureRecognizers.Add(quaHanTap);
                var quaHanLabel = new Label();
                quaHanLabel.SetBinding(Label.TextProperty, "QuaHan");
                quaHanLabel.SetBinding(Label.TextColorProperty, new Binding("QuaHan", converter: new TrangThaiColorConverter(), converterParameter: "qh"));
                quaHanLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                quaHanLabel.HorizontalTextAlignment = TextAlignment.End;
                quaHanLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                quaHanLabel.VerticalTextAlignment = TextAlignment.Center;
                quaHanLabel.HeightRequest = 40d;
                quaHanLabel.FontSize = (double)FindResource("SizeTitle_DB");
                quaHanLayout.Children.Add(quaHanLabel);
                grid.Children.Add(quaHanLayout);

                var boxView = new BoxView();
                // Row 1 with a span of 3 stretches the separator under all three columns.
                Grid.SetRow(boxView, 1);
                Grid.SetColumnSpan(boxView, 3);
                boxView.BackgroundColor = (Color)FindResource("BorderBottom");
                boxView.HorizontalOptions = LayoutOptions.FillAndExpand;
                grid.Children.Add(boxView);

                return grid;
            }

            /// <summary>
            /// Returns the first non-null FindByName match among the parent values, searching the
            /// page's name scope, or null if nothing matches.
            /// </summary>
            private object FindReference (string name) {
                foreach (var value in parentValues) {
                    if (value is Element element) {
                        var found = element.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            private object FindResource (string key) {
                foreach (var value in parentValues) {
                    // Only the page's own Resources dictionary is checked here; if the key is not
                    // there, the application-level dictionary is used.
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                // The ResourceDictionary indexer throws KeyNotFoundException when the key is
                // absent at application level too.
                return Application.Current.Resources[key];
            }
        }
    }
}

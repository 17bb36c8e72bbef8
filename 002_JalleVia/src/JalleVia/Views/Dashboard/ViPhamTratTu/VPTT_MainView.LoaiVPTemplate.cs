/*
 * Builds each row of the violation-type list in code. LoadDataTemplate lays out a two-row grid,
 * puts the type name in column 0, and calls CountLabel for columns 1 to 4. Each count label binds
 * its number, a colour derived from that number, and a tap command read from the list's
 * BindingContext, so root must be set before the template is loaded.
 */
using JalleVia.Converters;
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.ViPhamTratTu
{
    public partial class VPTT_MainView : ContentPage
    {
        /// <summary>
        /// One row of the statistics by violation type (the item template of VPTT_MainView.xaml):
        /// the type's name, then its records (BB) and decisions (QD) in time and overdue, each
        /// opening the list of those reports.
        /// </summary>
        private sealed class LoaiVPTemplate
        {
            internal VPTT_MainView root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid { Margin = new Thickness(8, 5, 8, 5), ColumnSpacing = 0 };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The fixed 1-unit second row holds only the divider line.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.ColumnDefinitions = CreateTotalColumns();

                var nameLabel = new Label { Margin = new Thickness(0), Style = GetResource<Style>("LabelNormal"), LineBreakMode = LineBreakMode.WordWrap, VerticalOptions = LayoutOptions.Center };
                nameLabel.SetBinding(Label.TextProperty, "TenLoaiViPham");
                grid.Children.Add(nameLabel);

                // The state string is the converter parameter that picks the colour scheme: "ch"
                // for in-time counts and "qh" for overdue ones.
                grid.Children.Add(CountLabel(1, "ConHanBb", "ch", "GoDanhSach_LoaiVP_BB_CH"));
                grid.Children.Add(CountLabel(2, "QuaHanBb", "qh", "GoDanhSach_LoaiVP_BB_QH"));
                grid.Children.Add(CountLabel(3, "ConhanQd", "ch", "GoDanhSach_LoaiVP_QD_CH"));
                grid.Children.Add(CountLabel(4, "QuaHanQd", "qh", "GoDanhSach_LoaiVP_QD_QH"));

                var line = new BoxView { BackgroundColor = GetResource<Color>("BorderBottom"), HorizontalOptions = LayoutOptions.FillAndExpand };
                Grid.SetRow(line, 1);
                // Five columns cover the name column plus the four count columns.
                Grid.SetColumnSpan(line, 5);
                grid.Children.Add(line);
                return grid;
            }

            private Label CountLabel(int column, string path, string state, string command)
            {
                var label = new Label
                {
                    FontSize = GetResource<double>("SizeTitle_DB"),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 50,
                    HeightRequest = 40
                };
                Grid.SetColumn(label, column);
                label.SetBinding(Label.TextProperty, path);
                // The colour comes from the same bound value as the text, so the count and its
                // colour always change together.
                label.SetBinding(Label.TextColorProperty, new Binding(path, converter: new TrangThaiColorConverter(), converterParameter: state));
                var tap = new TapGestureRecognizer();
                // The row's BindingContext is the item, so the command is taken from the
                // BindingContext of root.listLoaiVP. If root is not set, this line throws.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + command, source: root.listLoaiVP));
                // "." passes the whole row item, so the command knows which violation type was
                // tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                label.GestureRecognizers.Add(tap);
                return label;
            }
        }
    }
}

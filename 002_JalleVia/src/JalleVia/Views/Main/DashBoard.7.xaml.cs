/*
 * Builds the dashboard page and, in code, a list-cell template for reports in progress: a header
 * with a star icon, a title and three captions, laid over a background image, above a bindable
 * list of report types. LoadDataTemplate assembles the view tree, gives the cell its own name
 * scope, binds the list to "lstViPham" and passes each item to ReportTypeItemTemplate along with
 * root. Styles and fonts come from FindResource, which checks root before the application.
 */
using JalleVia.Behavior;
using JalleVia.Controls;
using JalleVia.Converters;
using JalleVia.CustomLayout.ChildCustom;
using JalleVia.CustomLayout.Shimmer;
using JalleVia.Models;
using JalleVia.Resources.Languages;
using PanCardView;
using PanCardView.Processors;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        public DashBoard()
        {
            // Must run before anything reads elements declared in the XAML.
            InitializeComponent();
        }

        private sealed partial class PendingReportTemplate
        {
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var frame = new MaterialFrame();
                var layoutGrid = new Grid();
                var headerGrid = new Grid();
                var titleGrid = new Grid();
                var reportTypeList = new StackLayout();

                // Each cell gets its own scope, so "lstLoaiPA" resolves inside that cell and the
                // same name can repeat across many generated cells.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("lstLoaiPA", reportTypeList);
                // A StyleId that is already set is left as it is.
                if (reportTypeList.StyleId == null)
                {
                    reportTypeList.StyleId = "lstLoaiPA";
                }

                frame.Style = (Style)FindResource("FrameDashboardModule");

                layoutGrid.ColumnSpacing = 0d;
                layoutGrid.RowSpacing = 0d;
                // Row 0 holds the background image with the header laid over it, and row 1 holds
                // the report-type list; both rows size to their content.
                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var background = new Image
                {
                    Source = ImageSource.FromFile("bg_CongViec.png"),
                    Aspect = Aspect.AspectFill
                };
                // OnIdiom is converted to a double here, so the device idiom is read when each
                // cell is built; 30 is the value given for tablets.
                background.HeightRequest = new OnIdiom<double> { Tablet = 30d };
                // The image and headerGrid both default to row 0 and column 0, and headerGrid is
                // added later, so it draws on top of the image.
                layoutGrid.Children.Add(background);

                headerGrid.RowSpacing = 0d;
                headerGrid.Padding = new Thickness(8d, 5d);
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // After the fixed 30 column, the leftover width is split 2:1:1:1; for example, 250
                // left over gives 100, 50, 50 and 50.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30d) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // The title spans all five columns of header row 0, so the captions below get
                // those columns to themselves.
                Grid.SetColumnSpan(titleGrid, 5);
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var iconLabel = new Label
                {
                    Text = "star",
                    FontFamily = (string)FindResource("MaterialIcons"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    FontSize = 24d,
                    Opacity = 0.4,
                    WidthRequest = 28d
                };
                titleGrid.Children.Add(iconLabel);

                var titleLabel = new Label
                {
                    Text = "PHẢN ÁNH ĐANG XỬ LÝ",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(titleLabel, 1);
                titleLabel.Style = (Style)FindResource("ModuleTitle");
                titleGrid.Children.Add(titleLabel);

                headerGrid.Children.Add(titleGrid);

                var processingLabel = CreateColumnHeader("Đang XL ", 2);
                // Keeps this caption on one line even when its narrow star column cannot hold it.
                processingLabel.LineBreakMode = LineBreakMode.NoWrap;
                headerGrid.Children.Add(processingLabel);

                headerGrid.Children.Add(CreateColumnHeader("Còn hạn", 3));
                headerGrid.Children.Add(CreateColumnHeader("Quá hạn", 4));

                layoutGrid.Children.Add(headerGrid);

                // The path is resolved against the cell's BindingContext, so each row lists that
                // item's own report types.
                reportTypeList.SetBinding(BindableLayout.ItemsSourceProperty, "lstViPham");
                Grid.SetRow(reportTypeList, 1);
                // Each cell creates a new item template and passes root down, so nested templates
                // look up resources in the same place.
                var itemTemplate = new DataTemplate(new ReportTypeItemTemplate { root = root }.LoadDataTemplate);
                BindableLayout.SetItemTemplate(reportTypeList, itemTemplate);
                layoutGrid.Children.Add(reportTypeList);

                frame.Content = layoutGrid;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// Places the caption in header row 1, aligned to the bottom right, so it sits directly
            /// above its value column.
            /// </summary>
            private static Label CreateColumnHeader(string text, int column)
            {
                var label = new Label
                {
                    Text = text,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = 12d,
                    Opacity = 0.5
                };
                Grid.SetColumn(label, column);
                Grid.SetRow(label, 1);
                return label;
            }

            private object FindResource(string key)
            {
                object value;
                // A null root, or a key that root's resources lack, falls through to the
                // application resources.
                if (root != null && root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                // The application dictionary's indexer throws when the key is missing there too,
                // so every key used must exist in one of the two dictionaries.
                return Application.Current.Resources[key];
            }
        }
    }
}

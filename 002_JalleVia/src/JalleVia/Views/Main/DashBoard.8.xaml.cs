/*
 * Sets up a dashboard page whose Syncfusion list can be reordered by dragging, and builds an item
 * template for it in code. A long press puts the list into dragging mode and a drop takes it out
 * again. During a drag, dropLayout is hidden and borderControl stops taking input. After a
 * reorder, every item between the old and new index gets a new PositionPATemp string. When the
 * moved item is a CarouselItemList, it is also passed to the view model's MovePA. Colors and font
 * sizes for the template are looked up first in the page's resources and then in the
 * application's.
 */
using JalleVia.ViewModels.Dashboard;
using PanCardView.EventArgs;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoard : ContentPage
    {
        /// <summary>
        /// InitializeComponent must run first, because dashboardlst, dropLayout and borderControl
        /// are created from the XAML. The list is set to allow hiding, moving and reordering, and
        /// rows size themselves to their height.
        /// </summary>
        public DashBoard()
        {
            InitializeComponent();

            dashboardlst.CanReorderItems = true;
            // The long-press and drop handlers work as a pair: one switches dragging mode on and
            // the other switches it off again.
            dashboardlst.TemplatedCellLongPressed += OnTemplatedCellLongPressed;
            dashboardlst.TemplatedCellDropped += OnTemplatedCellDropped;

            this.dashboardlst.CollectionActionCompleting += Dashboardlst_CollectionActionCompleting;
            this.dashboardlst.CanHideItem = true;
            this.dashboardlst.CanReorderItems = true;
            this.dashboardlst.CanMoveItems = true;
            this.dashboardlst.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height;
        }
        /// <summary>
        /// Hides dropLayout and makes borderControl input-transparent while a cell is being
        /// dragged. OnTemplatedCellDropped undoes both.
        /// </summary>
        void OnTemplatedCellLongPressed(object sender, Syncfusion.ListView.XForms.TemplatedCellLongPressedEventArgs e)
        {
            dropLayout.IsVisible = false;
            dashboardlst.IsDraggingMode = true;
            borderControl.InputTransparent = true;
            Console.WriteLine("CellLongPressed");
        }
        void OnTemplatedCellDropped(object sender, Syncfusion.ListView.XForms.TemplatedCellDroppedEventArgs e)
        {
            dropLayout.IsVisible = true;
            dashboardlst.IsDraggingMode = false;
            borderControl.InputTransparent = false;
            Console.WriteLine("CellDropped ");
        }

        /// <summary>
        /// Renumbers positions as zero-based index strings. Only the items between OldIndex and
        /// NewIndex are touched. When the indices are equal, nothing is renumbered, but a
        /// CarouselItemList is still passed to MovePA.
        /// </summary>
        private void Dashboardlst_CollectionActionCompleting(object sender, Syncfusion.ListView.XForms.ItemReorderedEventArgs e)
        {
            var movedItem = e.Item as CarouselItemList;
            if (movedItem != null)
            {
                CarouselItemList item;
                // Moving up from index 3 to 1 gives length 2. DisplayItems[1] and [2] get "2" and
                // "3", and the moved item gets "1".
                if (e.OldIndex > e.NewIndex)
                {
                    int length = e.OldIndex - e.NewIndex;
                    for (int i = 0; i < length; i++)
                    {
                        item = this.dashboardlst.DataSource.DisplayItems[e.NewIndex + i] as CarouselItemList;
                        item.PositionPATemp = (e.NewIndex + i + 1).ToString();
                    }
                    // Set after the loop, so the moved item ends with NewIndex as its position.
                    movedItem.PositionPATemp = e.NewIndex.ToString();
                }
                else if (e.OldIndex < e.NewIndex)
                {
                    // Moving from index 1 to 3 gives length 2: DisplayItems[2] and [3] get "1" and
                    // "2", and the moved item gets "3".
                    int length = e.NewIndex - e.OldIndex;
                    for (int i = 0; i < length; i++)
                    {
                        item = this.dashboardlst.DataSource.DisplayItems[e.OldIndex + i + 1] as CarouselItemList;
                        item.PositionPATemp = (e.OldIndex + i).ToString();
                    }
                    movedItem.PositionPATemp = e.NewIndex.ToString();
                }

                ((DashBoardViewModel)this.BindingContext).MovePA(movedItem);
            }
            else
            {
                // For an item that is not a CarouselItemList, the neighbours are renumbered with
                // the same index arithmetic. No position is given to the moved item, and the view
                // model is not notified.
                CarouselItemList item;
                if (e.OldIndex > e.NewIndex)
                {
                    int length = e.OldIndex - e.NewIndex;
                    for (int i = 0; i < length; i++)
                    {
                        item = this.dashboardlst.DataSource.DisplayItems[e.NewIndex + i] as CarouselItemList;
                        item.PositionPATemp = (e.NewIndex + i + 1).ToString();
                    }
                }
                else if (e.OldIndex < e.NewIndex)
                {
                    int length = e.NewIndex - e.OldIndex;
                    for (int i = 0; i < length; i++)
                    {
                        item = this.dashboardlst.DataSource.DisplayItems[e.OldIndex + i + 1] as CarouselItemList;
                        item.PositionPATemp = (e.OldIndex + i).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Waits about a tenth of a second on a pool thread, then returns to the main thread to
        /// leave dragging mode and show dropLayout again. This differs from OnTemplatedCellDropped,
        /// which also restores borderControl's input.
        /// </summary>
        void onStopPress(object s, StopPressedEventArgs a)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Task.Run keeps the delay off the UI thread. The inner BeginInvokeOnMainThread is
                // then needed because the view properties must be set on the main thread.
                Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(.1));
                    // back to ui thread and leave dragging mode after the short delay
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        dashboardlst.IsDraggingMode = false;
                        dropLayout.IsVisible = true;
                    });
                });
            });
        }

        void onDidStop(object s, DidStopEventArgs a)
        {
        }

        /// <summary>
        /// Builds one row per item: an icon, a name, three count labels and a divider line. A tap
        /// anywhere on the row runs the page-level GoVPTT command with the row's item as its
        /// argument.
        /// </summary>
        DataTemplate CreateLoaiPATemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowSpacing = 0,
                    Padding = new Thickness(5)
                };
                // The five columns are a 30-unit fixed icon column, a name column with weight 2*,
                // and three equal 1* columns for the counts. The two auto-height rows hold the
                // content and the divider.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                // The binding's source is the list, not the row, so the command comes from the
                // page's view model. The item's own context is passed only as the
                // CommandParameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoVPTT", source: dashboardlst));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                var icon = new Image
                {
                    HeightRequest = 32,
                    WidthRequest = 32,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                icon.SetBinding(Image.SourceProperty, "Icon");
                grid.Children.Add(icon);

                var name = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 0, 5)
                };
                name.SetBinding(Label.TextProperty, "TenLoaiPA");
                Grid.SetColumn(name, 1);
                grid.Children.Add(name);

                // The numbers 2, 3 and 4 are the grid columns for the DangXL, ConHan and QuaHan
                // counts.
                grid.Children.Add(CreateCountLabel("DangXL", "ColorGreen", 2));
                grid.Children.Add(CreateCountLabel("ConHan", "ColorPrimaryHome", 3));
                grid.Children.Add(CreateCountLabel("QuaHan", "ColorRed", 4));

                var line = new BoxView
                {
                    Margin = new Thickness(5),
                    HeightRequest = 1,
                    BackgroundColor = FindResource<Color>("BorderBottom"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The divider sits in the second row and spans all five columns, so it underlines
                // the whole row.
                Grid.SetColumnSpan(line, 5);
                Grid.SetRow(line, 1);
                grid.Children.Add(line);

                return grid;
            });
        }

        /// <summary>
        /// Makes a right-aligned label bound to the given property path, placed in the given
        /// column. Its color and font size come from resources through FindResource.
        /// </summary>
        Label CreateCountLabel(string path, string colorKey, int column)
        {
            var label = new Label
            {
                TextColor = FindResource<Color>(colorKey),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = FindResource<double>("SizeTitle_DB"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Looks up the key in the page's Resources first. Only if that fails does it look in
        /// Application.Current.Resources. The stored value is cast straight to T.
        /// </summary>
        T FindResource<T>(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (T)value;
            // The return value of TryGetValue is ignored here, so a key found in neither
            // dictionary leaves value null before the cast.
            Application.Current.Resources.TryGetValue(key, out value);
            return (T)value;
        }
    }
}

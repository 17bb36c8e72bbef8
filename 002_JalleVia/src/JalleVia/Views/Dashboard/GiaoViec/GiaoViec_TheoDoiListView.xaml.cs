/*
 * On iOS only, these event handlers make the ViewCell that contains the sending grid or label
 * recompute its size; on other platforms they do nothing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecTheoDoiListView : ContentPage
    {
        public GiaoViecTheoDoiListView()
        {
            InitializeComponent();
        }

        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                var grid = sender as Grid;
                // The cell is found by climbing exactly five parents from the grid (four from the
                // label below), so the cell's XAML nesting must keep these depths or the cast
                // yields null.
                var parent = grid.Parent.Parent.Parent.Parent.Parent as ViewCell;
                parent.ForceUpdateSize();
            }
        }
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                var label = sender as Label;
                var parent = label.Parent.Parent.Parent.Parent as ViewCell;
                parent.ForceUpdateSize();
            }
        }
    }
}

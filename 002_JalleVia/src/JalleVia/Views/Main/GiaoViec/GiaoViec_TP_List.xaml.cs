/*
 * Code-behind for a Xamarin.Forms page whose event handlers, on iOS only, walk up from a Grid or
 * Label to its ViewCell and make that cell re-measure, so list row heights follow content changes.
 */
using JalleVia.ViewModels.Main.GiaoViec;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TP_List : ContentPage
    {
        GiaoViec_TP_ListViewModel vm = null;
        public GiaoViec_TP_List()
        {
            InitializeComponent();
        }

        void forceUpdateGrid(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var cell = sender as Grid;
                // The sender must sit exactly five parents below its ViewCell.
                var cell_1 = cell.Parent.Parent.Parent.Parent.Parent as ViewCell;
                cell_1.ForceUpdateSize();
            }
        }

        void forceUpdateLabel(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var cell = sender as Label;
                var cell_1 = cell.Parent.Parent.Parent.Parent.Parent as ViewCell;
                // If this walk reaches no ViewCell, the null-conditional skips the resize.
                cell_1?.ForceUpdateSize();
            }
        }
    }
}

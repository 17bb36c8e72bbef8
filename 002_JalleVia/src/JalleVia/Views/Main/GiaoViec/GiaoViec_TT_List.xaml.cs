/*
 * Page built from its XAML layout, with two handlers that on iOS only climb five parents from the
 * sending Grid or Label to its ViewCell and make it re-measure.
 */
using Syncfusion.DataSource;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TT_List : ContentPage
    {

        public GiaoViec_TT_List()
        {
            InitializeComponent();
        }

        private void forceUpdateGrid(object sender, EventArgs e)
        {
            // Other platforms skip this and leave the cell size unchanged.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        private void forceUpdateLabel(object sender, EventArgs e)
        {
            // The null-conditional call skips the resize when the fifth parent is not a ViewCell.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Label).Parent.Parent.Parent.Parent.Parent as ViewCell)?.ForceUpdateSize();
            }
        }
    }
}

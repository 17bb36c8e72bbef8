/*
 * Code-behind for a XAML page whose handlers, on iOS only, climb five parents from the sending
 * Grid or Label to a ViewCell and make it recompute its size.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TP_ListView : ContentPage
    {
        public GiaoViec_TP_ListView()
        {
            InitializeComponent();
        }
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
                (((sender as Grid).Parent.Parent.Parent.Parent.Parent) as ViewCell).ForceUpdateSize();
        }
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            // Here the null-conditional call skips the resize when the fifth ancestor is not a
            // ViewCell.
            if (Device.RuntimePlatform == Device.iOS)
                ((((sender as Label).Parent.Parent.Parent.Parent.Parent) as ViewCell))?.ForceUpdateSize();
        }
    }
}

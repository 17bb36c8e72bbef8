/*
 * Code-behind for a Xamarin.Forms page whose two handlers, on iOS only, climb from a Grid or Label
 * to its enclosing ViewCell and make that cell recompute its size.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecList_DBCView : ContentPage
    {
        public GiaoViecList_DBCView()
        {
            InitializeComponent();
        }
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            // On any other platform the handler does nothing.
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                var gr = (sender as Grid);
                // The Grid must sit exactly five parents below the ViewCell; otherwise the cast
                // yields null and the next call throws.
                var vw = gr.Parent.Parent.Parent.Parent.Parent as ViewCell;
                vw.ForceUpdateSize();
            }
        }

        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                var gr = (sender as Label);
                // Labels are expected one level shallower, four parents below the ViewCell.
                var vw = gr.Parent.Parent.Parent.Parent as ViewCell;
                vw.ForceUpdateSize();
            }

        }
    }
    
}

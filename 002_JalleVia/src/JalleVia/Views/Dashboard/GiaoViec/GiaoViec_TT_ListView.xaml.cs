/*
 * Code-behind for a Xamarin.Forms page whose two handlers, on iOS only, climb five parents from a
 * Grid or Label to its ViewCell and make it re-measure.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TT_ListView : ContentPage
    {
        public GiaoViec_TT_ListView()
        {
            InitializeComponent();
            
        }//End GiaoViec_TT_ListView()
        /// <summary>
        /// Relies on the Grid sitting exactly five parents below a ViewCell in the XAML template,
        /// so changing that nesting breaks the lookup.
        /// </summary>
        void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }
        /// <summary>
        /// The same five-level climb as for the Grid, but with ?. so the call is skipped if that
        /// ancestor is not a ViewCell.
        /// </summary>
        void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Label).Parent.Parent.Parent.Parent.Parent as ViewCell)?.ForceUpdateSize();
            }
        }


    }
}

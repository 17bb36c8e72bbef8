/*
 * Page code-behind whose handlers, on iOS only, climb from the sender to its enclosing ViewCell
 * and call ForceUpdateSize so the row re-measures.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecListView : ContentPage
    {
        public GiaoViecListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender Grid sits five parents below the ViewCell, so this depends on the template's
        /// nesting.
        /// </summary>
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
        }

        /// <summary>
        /// The Label sits one level shallower, four parents down.
        /// </summary>
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
                ((sender as Label).Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
        }
    }
}

/*
 * Code-behind for a XAML page: on iOS, its handlers make the list cell holding the sending grid or
 * label re-measure itself.
 */
using JalleVia.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfChart.XForms;
using JalleVia.Controls;
using Syncfusion.Data;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;

namespace JalleVia.Views.Main.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_CV_List : ContentPage
    {
        public GiaoViec_CV_List()
        {
            InitializeComponent();
        }
        #region instance ios
        /// <summary>
        /// The sending Grid must sit exactly five parent levels below its ViewCell, or the as-cast
        /// yields null and the call throws; other platforms skip the resize.
        /// </summary>
        private void forceUpdateGrid(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Grid).Parent.Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }
        /// <summary>
        /// The Label counterpart, where the ViewCell is expected four parent levels up.
        /// </summary>
        private void forceUpdateLabel(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ((sender as Label).Parent.Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }
        #endregion
    }
}

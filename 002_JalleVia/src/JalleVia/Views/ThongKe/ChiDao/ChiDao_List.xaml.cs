/*
 * XAML page code-behind whose tap handler makes, on iOS only, the list row holding a tapped label
 * recompute its size.
 */
using JalleVia.ViewsModel.ThongKe.ChiDao;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.ThongKe.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_List : ContentPage
    {
        public ChiDao_List ()
        {
            InitializeComponent ();
        }


        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Sender must be a Label exactly three parents below a ViewCell.
                var label = sender as Label;
                (((VisualElement)label).Parent.Parent.Parent as ViewCell).ForceUpdateSize();
            }
        }

        
    }
}

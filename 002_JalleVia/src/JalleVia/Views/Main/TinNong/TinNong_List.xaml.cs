/*
 * Page code-behind: on iOS only, tapping a label walks up to its enclosing ViewCell and forces
 * that cell to recompute its size.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TinNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinNong_List : ContentPage
    {
        public TinNong_List()
        {
            InitializeComponent();
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Assumes the XAML nests the label exactly four parents below its ViewCell.
                var objSelected = (sender as Label).Parent.Parent.Parent.Parent as ViewCell;
                objSelected.ForceUpdateSize();
            }
        }
    }
}

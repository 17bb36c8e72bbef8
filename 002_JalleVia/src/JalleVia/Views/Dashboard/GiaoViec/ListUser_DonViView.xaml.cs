/*
 * A page whose menu overlay appears and slides to zero offset over 300 ms when a button is
 * clicked, and disappears on tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListUser_DonViView : ContentPage
    {
        public ListUser_DonViView()
        {
            InitializeComponent();
        }

        void ShowMenu_Clicked(object sender, EventArgs e)
        {
            Menu_over_layer.IsVisible = true;
            Menu_over_layer.TranslateTo(0, 0, 300, Easing.Linear);
        }

        void HideMenu_Tapped(object sender, EventArgs e)
        {
            // Only visibility is reset; the translation stays at (0, 0) after the first show.
            Menu_over_layer.IsVisible = false;
        }
    }
}

/*
 * Code-behind page whose switch handler shows or hides the tknc element to match the switch's
 * state.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.VPTT.BaoCaoViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPhamDaGuiView : ContentPage
    {
        public ViPhamDaGuiView()
        {
            InitializeComponent();
        }

        void TKNC_Toggled(System.Object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            // The cast throws if the sender is not a Switch.
            var isToggled = (Switch)sender;
            tknc.IsVisible = isToggled.IsToggled;
        }

    }
}

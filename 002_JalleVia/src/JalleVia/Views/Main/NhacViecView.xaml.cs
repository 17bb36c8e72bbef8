/*
 * Code-behind for a Xamarin.Forms view that loads its compiled XAML and pulses the button when
 * clicked.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhacViecView : ContentView
    {
        public NhacViecView()
        {
            InitializeComponent();
        }
        async void themNhacViec_Clicked(object sender, EventArgs e)
        {
            // Shrinks to 95% in 50 ms, then restores; awaiting keeps the two steps in order.
            await btnThemNhacViec.ScaleTo(0.95, 50, Easing.CubicOut);
            await btnThemNhacViec.ScaleTo(1, 50, Easing.CubicIn);

        }
    }
}

/*
 * Code-behind for a XAML page whose tap handler, on iOS only, makes the list cell holding the
 * tapped label recompute its height.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.TimKiem
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimKiemQH : ContentPage
    {
		public TimKiemQH ()
		{
			InitializeComponent ();
		}

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The tapped label must sit three parents below a ViewCell, or the cast gives null and
            // the call throws.
            if (Device.RuntimePlatform == Device.iOS)
            {
                (((sender as Label).Parent.Parent.Parent) as ViewCell).ForceUpdateSize();
            }
        }
    }
}

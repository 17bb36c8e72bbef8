/*
 * Code-behind for a Xamarin.Forms page that shows DachSachUserPicker only while a switch handled
 * by Switch_Toggled is on.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DangKySuaChua.XuLyDKSC
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HenXacMinhView : ContentPage
	{
		public HenXacMinhView ()
		{
			InitializeComponent ();
            // The picker starts hidden; only a Toggled event changes this.
            DachSachUserPicker.IsVisible = false;
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // The cast throws if this handler is attached to a non-Switch sender.
            var obj = (Switch)sender;
            if (obj.IsToggled)
            {
                DachSachUserPicker.IsVisible = true;
            }
            else
            {
                DachSachUserPicker.IsVisible = false;
            }
        }
    }
}

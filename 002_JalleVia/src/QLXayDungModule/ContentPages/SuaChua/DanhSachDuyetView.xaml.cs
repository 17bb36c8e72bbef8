/*
 * Xamarin.Forms page whose whole content is defined in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.SuaChua
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DanhSachDuyetView : ContentPage
    {
		public DanhSachDuyetView ()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent ();
		}
	}
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Member
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Login_CodeKichHoatView : ContentPage
	{
		public Login_CodeKichHoatView()
		{
			// Builds the controls declared in XAML; none of the layout exists before this call.
			InitializeComponent();
		}
	}
}

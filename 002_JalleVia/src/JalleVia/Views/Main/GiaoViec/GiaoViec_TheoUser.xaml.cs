/*
 * Xamarin.Forms page with no logic of its own; its XAML markup supplies all content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main.GiaoViec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GiaoViec_TheoUser : ContentPage
	{
        public GiaoViec_TheoUser()
		{
			// Builds the XAML-declared elements, which stay null until this call.
			InitializeComponent ();
		}
	}
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.GiaoViec
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GiaoViecList_DBCView : ContentPage
	{
		public GiaoViecList_DBCView ()
		{
			// Builds the controls declared in XAML; without this call the page stays empty.
			InitializeComponent ();
		}
	}
}

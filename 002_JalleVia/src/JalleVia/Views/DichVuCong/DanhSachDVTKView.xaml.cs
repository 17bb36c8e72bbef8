/*
 * Code-behind for a Xamarin.Forms page whose content is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DichVuCong
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DanhSachDVTKView : ContentPage
	{
		public DanhSachDVTKView()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}

/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.DatDai
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DatDaiListView : ContentPage
	{
		public DatDaiListView ()
		{
			// Builds the XAML-defined controls before the page is used.
			InitializeComponent ();
		}
	}
}

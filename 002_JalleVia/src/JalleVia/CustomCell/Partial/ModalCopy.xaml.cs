/*
 * Code-behind for a reusable content view whose XAML layout is compiled at build time.
 */
using JalleVia.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalCopy : ContentView
	{
		public ModalCopy ()
		{
			// Builds the child views from the XAML; without this call the view stays empty.
			InitializeComponent ();
		}
	}
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhongCoKetQuaView : ContentView
	{
		public KhongCoKetQuaView ()
		{
			// Builds the label; throws unless ColorGrey is an application resource.
			InitializeComponent ();
		}
	}
}

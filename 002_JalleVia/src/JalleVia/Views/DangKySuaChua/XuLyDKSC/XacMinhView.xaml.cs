/*
 * Code-behind for a compiled XAML page that only loads its declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.DangKySuaChua.XuLyDKSC
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class XacMinhView : ContentPage
	{
		public XacMinhView()
		{
			// Named XAML elements stay null until this call builds them.
			InitializeComponent();
		}
	}
}

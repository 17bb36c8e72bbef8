/*
 * Content view whose layout lives in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Main
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TheoDoiChiDaoView : ContentView
	{
        public TheoDoiChiDaoView()
		{
			// Named XAML elements stay null until this runs.
			InitializeComponent();
        }
    }
}

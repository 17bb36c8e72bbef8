/*
 * A Xamarin.Forms content view whose contents are loaded from XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activity_ListView : ContentView {
        public Activity_ListView ()
			{
				// Builds the XAML-defined elements, so any code using them must run after this
				// call.
				InitializeComponent ();
			}
	}
}

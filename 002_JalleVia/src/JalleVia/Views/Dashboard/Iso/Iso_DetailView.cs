/*
 * Loads this page's XAML layout at runtime, then binds two named controls from it to fields for
 * later use.
 */
using Xamarin.Forms;

namespace JalleVia.Views.Dashboard.Iso
{
    public partial class Iso_DetailView : ContentPage
    {
	private
	global::Xamarin.Forms.StackLayout chiTiet;

	private
	global::Xamarin.Forms.ListView listQuaTrinh;

	private
	void
	__InitComponentRuntime ()
	{
		// This must run before the lookups below, since FindByName searches the loaded layout.
		global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (global::JalleVia.Views.Dashboard.Iso.Iso_DetailView));
		chiTiet = this.FindByName<global::Xamarin.Forms.StackLayout> ("chiTiet");
		listQuaTrinh = this.FindByName<global::Xamarin.Forms.ListView> ("listQuaTrinh");
	}
    }
}

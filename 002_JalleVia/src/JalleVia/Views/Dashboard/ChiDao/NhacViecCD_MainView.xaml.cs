/*
 * Code-behind for a Xamarin.Forms page compiled from XAML, whose list clears its selection after
 * each tap.
 */
namespace JalleVia.Views.Dashboard.ChiDao
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using JalleVia.Extensions;
	using JalleVia.Converters;
	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class NhacViecCD_MainView : ContentPage
	{
		public NhacViecCD_MainView ()
		{
			InitializeComponent ();
		}

		private void listChiDao_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Resetting the selection removes the tapped row's highlight.
			listChiDao.SelectedItem = null;
		}
	}
}

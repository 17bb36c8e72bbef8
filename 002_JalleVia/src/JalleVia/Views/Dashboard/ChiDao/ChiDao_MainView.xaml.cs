/*
 * Code-behind for a compiled XAML page whose list handler clears the selection after each tap.
 */
using JalleVia.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiDao
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChiDao_MainView : ContentPage
	{
		public ChiDao_MainView()
		{
			InitializeComponent();
		}

		void listChiDao_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			// Setting null removes the selection highlight the tap left on the row.
			listChiDao.SelectedItem = null;
		}
	}
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.Views.Dashboard.HoSo;
using JalleVia.Views.Dashboard.TraCuuHoSo;
using JalleVia.ModelViews.Dashboard.QuanLyHoSo;
using JalleVia.Models.Dashboard.QuanLyHoSo;

namespace JalleVia.Views.Dashboard.DatDai
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DatDaiListView : ContentPage
	{
		public DatDaiListView ()
		{
			// The page sets no BindingContext here; its bindings resolve only after one is
			// assigned.
			InitializeComponent ();
		}
	}
}

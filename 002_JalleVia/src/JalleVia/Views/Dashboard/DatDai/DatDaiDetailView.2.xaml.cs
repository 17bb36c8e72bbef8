/*
 * Picks one of three detail view models from a type code and binds it to the page, trimming the
 * layout for the two non-DAT_DAI codes.
 */
using JalleVia.ViewModels.Dashboard.DatDai;
using JalleVia.ViewModels.Dashboard.HoKhau;
using JalleVia.ViewModels.Dashboard.NhaSo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.DatDai
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DatDaiDetailView : ContentPage
	{
		string loai;
		string id;
		public DatDaiDetailView()
		{
			InitializeComponent();
		}

		public DatDaiDetailView(string loai,string id)
		{
			InitializeComponent();
			// Matching is exact and case-sensitive, so any other code, null included, leaves
			// BindingContext unset.
			if (loai == "DAT_DAI")
			{
				BindingContext = new DatDaiDetailViewModel(id);
            }
			else if(loai=="NHA_SO")
            {
				// HO_KHAU repeats this trimming, so layout changes must be mirrored in both
				// branches.
				chiTiet.Children.Clear();
				listQuaTrinh.IsVisible = false;
				BindingContext = new NhaSoDetailViewModel(id);
			}
			else if (loai == "HO_KHAU")
			{
				chiTiet.Children.Clear();
				listQuaTrinh.IsVisible = false;
                BindingContext = new HoKhauDetailViewModel(id);
			}

		}
		
	}
}

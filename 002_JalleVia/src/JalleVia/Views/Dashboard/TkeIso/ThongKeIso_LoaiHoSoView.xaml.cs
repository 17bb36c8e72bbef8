using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.TkeIso
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	/// <summary>
	/// Thống kê theo loại hồ sơ
	/// </summary>
	public partial class ThongKeIso_LoaiHoSoView : ContentPage
	{
		public ThongKeIso_LoaiHoSoView()
		{
			// Builds the XAML tree; listItems exists only after this call.
			InitializeComponent();
		}
	}
}

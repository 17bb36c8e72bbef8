using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using NguoiDung.LocalData;
using NguoiDung.Dashboard;
using NguoiDung.data_base;
using Rg.Plugins.Popup.Extensions;
using NguoiDung.Others;
using NguoiDung.Views.Dashboard;
using NguoiDung.Views._3._Functions;
using NguoiDung.Views.Popup;

namespace JalleVia.Views.Dashboard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Dashboard_MainView : ContentPage
	{
	
	}
			
}

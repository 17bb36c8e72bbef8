using JalleVia.Model.ViPhamTratTu;
using JalleVia.Services;
using JalleVia.ShareSource;
using JalleVia.ShareSource.Samples;
using Rg.Plugins.Popup.Extensions;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ViPhamTratTu
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VPTT_MainView : ContentPage
	{
	}
}

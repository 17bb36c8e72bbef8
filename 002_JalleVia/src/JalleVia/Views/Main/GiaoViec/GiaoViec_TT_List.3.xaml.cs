using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Views.Main.GiaoViec
{
	public partial class GiaoViec_TT_List : ContentPage
	{

        [GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private global::Xamarin.Forms.ListView listGiaoViec;
		
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")] private global::JalleVia.Controls.CustomEditor TextNoiDung;
		private void __InitComponentRuntime ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::JalleVia.Views.Main.GiaoViec.GiaoViec_TT_List));
			listGiaoViec = this.FindByName<global::Xamarin.Forms.ListView> ("listGiaoViec");
			TextNoiDung = this.FindByName<global::JalleVia.Controls.CustomEditor> ("TextNoiDung");
		}
	}
}

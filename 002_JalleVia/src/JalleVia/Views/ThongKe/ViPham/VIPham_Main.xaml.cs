/*
 * Xamarin.Forms page whose content is built from its compiled XAML markup.
 */
namespace JalleVia.Views.ThongKe.ViPham {
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class VIPham_Main : global::Xamarin.Forms.ContentPage {
		
		public VIPham_Main() {
			// Must run first, or the controls declared in XAML are never created.
			this.InitializeComponent();
		}
	}
}

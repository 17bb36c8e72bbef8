/*
 * Xamarin.Forms page compiled from XAML, holding no logic beyond loading its markup.
 */
namespace JalleVia.Views.Dashboard.TkeIso {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ThongKeIso_ListView : global::Xamarin.Forms.ContentPage {
        
        public ThongKeIso_ListView() {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}

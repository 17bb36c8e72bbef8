/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
namespace JalleVia.Views.Dashboard.DatDai {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class DatDaiMainView : ContentPage {
        public DatDaiMainView() {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}

/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChiDao_DetailView : ContentPage
	{
        public ChiDao_DetailView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
	}
}

/*
 * Declares a Xamarin.Forms page whose content is built entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinRacList_HSView : ContentPage
    {
        public TinRacList_HSView()
        {
            // Builds the XAML-defined content; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;






namespace QLXayDungModule.ContentPages.SuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThamDinhView : ContentPage
    {
    
        public ThamDinhView()
        {
           
            // Builds the compiled XAML; named elements stay null until this runs.
            InitializeComponent();
        }


    }
}

using Xamarin.Forms.Xaml;

namespace JalleVia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConvertersResourceDictionary : Xamarin.Forms.ResourceDictionary
    {
        public ConvertersResourceDictionary()
        {
            // Loads the entries declared in the paired XAML markup into this dictionary.
            InitializeComponent();
        }
    }
}

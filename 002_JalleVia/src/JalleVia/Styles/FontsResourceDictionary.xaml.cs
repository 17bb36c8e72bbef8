/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontsResourceDictionary : ResourceDictionary
    {
        public FontsResourceDictionary()
        {
            // Loads the entries declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}

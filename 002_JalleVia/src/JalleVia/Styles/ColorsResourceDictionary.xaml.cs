/*
 * Code-behind for a resource dictionary whose entries are declared in XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace JalleVia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorsResourceDictionary : Xamarin.Forms.ResourceDictionary
    {
        public ColorsResourceDictionary()
        {
            InitializeComponent();
        }
    }
}

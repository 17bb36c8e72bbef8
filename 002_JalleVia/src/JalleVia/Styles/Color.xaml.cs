/*
 * Code-behind that loads this compiled XAML resource dictionary when an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Color : ResourceDictionary
    {
        public Color()
        {
            InitializeComponent();
        }
    }
}

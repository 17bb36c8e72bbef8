/*
 * Code-behind for a XAML resource dictionary, compiled ahead of time rather than parsed at
 * runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JalleVia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Style : ResourceDictionary
    {
        public Style()
        {
            // Fills this dictionary with the resources declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}

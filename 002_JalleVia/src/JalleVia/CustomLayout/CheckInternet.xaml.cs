/*
 * Code-behind for a StackLayout whose children come from its compiled XAML, loaded at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInternet : StackLayout
    {
        public CheckInternet()
        {
            InitializeComponent();
        }
    }
}

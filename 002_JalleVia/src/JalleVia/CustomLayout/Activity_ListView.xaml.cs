/*
 * Code-behind for a reusable ContentView whose layout comes only from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activity_ListView : ContentView
    {
        public Activity_ListView()
        {
            InitializeComponent();
        }
    }
}

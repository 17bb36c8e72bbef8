/*
 * Code-behind for a XAML-compiled ContentView. Its constructor only loads the markup, and it adds
 * no properties or handlers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;

namespace JalleVia.CustomLayout
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhongCoKetQuaView : ContentView
    {
        public KhongCoKetQuaView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyViPhamMainView : ContentPage
    {        
        public XuLyViPhamMainView()
        {
            // Builds the page's XAML-defined controls; named elements stay null until this call.
            InitializeComponent();
        }
    }

}

/*
 * Code-behind for a compiled XAML page whose constructor only loads the layout declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PopupPages.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Modal_ViewMediaView : ContentPage
    {
        public Modal_ViewMediaView()
        {
            InitializeComponent();
        }
    }
}

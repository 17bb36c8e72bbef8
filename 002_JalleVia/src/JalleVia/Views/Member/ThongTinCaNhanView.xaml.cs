/*
 * Code-behind with no logic of its own: the constructor only loads the page's compiled XAML
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Views.Member
{
    /// <summary>The user's profile and avatar (ThongTinCaNhanViewModel).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinCaNhanView : ContentPage
    {
        public ThongTinCaNhanView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Backs a content page whose XAML is compiled at build time and whose constructor builds it from
 * that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalleVia.InfiniteScrolling;
using JalleVia.Extensions;

namespace JalleVia.Views.Dashboard.DuongDayNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinNong_ListView : ContentPage
    {
        public TinNong_ListView()
        {
            // Creates the page's elements from the XAML; anything added to this constructor must
            // come after this call.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML-compiled ShimmerLayout subclass whose content comes from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalleVia.Controls;
namespace JalleVia.CustomLayout.Shimmer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Layout_ListMain : ShimmerLayout
    {
        public Layout_ListMain()
        {
            // Builds the children declared in the XAML; without this call the layout stays empty.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a HorizontalListView subclass whose content comes from its compiled XAML.
 */
using JalleVia.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaiPAViewCell : HorizontalListView
    {
        public LoaiPAViewCell()
        {
            // Loads the XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

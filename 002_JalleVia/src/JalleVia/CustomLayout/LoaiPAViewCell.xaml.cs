/*
 * Code-behind for a XAML-compiled ScrollView. Its constructor only loads the markup, and it adds
 * no properties or event handlers.
 */
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Xaml;

namespace JalleVia.CustomLayout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaiPAViewCell : ScrollView
    {
        public LoaiPAViewCell()
        {
            InitializeComponent();
        }
    }
}

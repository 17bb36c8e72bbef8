/*
 * Compiled XAML content view whose constructor only builds its markup-defined layout and adds no
 * behavior of its own.
 */
using JalleVia.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalleVia.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaiViPham_VPTTView : ContentView
    {
        public LoaiViPham_VPTTView()
        {
            InitializeComponent();
        }
    }
}

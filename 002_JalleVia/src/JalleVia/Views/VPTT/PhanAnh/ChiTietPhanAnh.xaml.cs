/*
 * Code-behind for a compiled XAML page; its constructor only builds the layout defined in markup.
 */
using JalleVia.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PanCardView;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Newtonsoft.Json;

namespace JalleVia.Views.VPTT.PhanAnh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnh : ContentPage
    {
        public ChiTietPhanAnh()
        {
            // Creates the XAML-declared elements, so any code using them must run after this call.
            InitializeComponent();
        }
    }
}

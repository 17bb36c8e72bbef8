/*
 * Code-behind for a compiled XAML content page; its constructor only builds the layout declared in
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.Linq.Expressions;
using Acr.UserDialogs;

namespace JalleVia.Views.VPTT.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTKVP : ContentPage
    {
        public DanhSachTKVP()
        {
            // Without this call, the elements declared in the XAML are never created.
            InitializeComponent();
        }
    }
}
